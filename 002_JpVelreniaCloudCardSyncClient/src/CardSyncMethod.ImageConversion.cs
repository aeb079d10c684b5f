/*
 * Prepares the front and back image data for one card before it is synced. CardSyncToCardAll first
 * makes sure a front JPEG exists under imagePath\Fore. If it has to render one, it saves the file
 * name back to the card's database row. It then runs ConvertMeishiImg.exe to write JPEG, TIFF and
 * thumbnail files into temp paths, checks them, and copies each one into a MemoryStream on
 * cardAll.cardImage. The back side takes the same path only when a back file name is set and that
 * file exists. QuoteArgument builds the quoted command-line arguments, and the small exception
 * classes report failed conversion outputs.
 */
using System;
using System.IO;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Net.Http;
using System.Text;
using System.Runtime.Serialization.Json;
using Codeplex.Data;


namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public partial class CardSyncMethod
    {
        public async Task<CardAll> CardSyncToCardAll(OleDbConnection con, CardAll cardAll, String imagePath)
        {
          // Each GetTempFileName call creates an empty file on disk and returns its path. The
          // converter is given these paths to write its outputs into.
          String tempFileJpgFore = Path.GetTempFileName();
          String tempFileTiffFore = Path.GetTempFileName();
          String tempFileThumFore = Path.GetTempFileName();

          // 画像作成
          if (cardAll.CardExt.imagefname1 == "")
          {              
              // The new name is the current time as 16 digits, down to hundredths of a second,
              // with no file extension.
              cardAll.CardExt.imagefname1 = DateTime.Now.ToString("yyyyMMddHHmmssff");
              // Renders the card data as a 1080 by 653 pixel bitmap, which is then saved as a JPEG
              // under the generated name.
              Bitmap bmp = MainDBConnectionMethod.CreateCardImage(1080, 653, cardAll.Card, 1);
              bmp.Save(imagePath + "\\Fore\\" + cardAll.CardExt.imagefname1, ImageFormat.Jpeg);
              bmp.Dispose();
              // Writes the new name to the card row found by mapping this sync_id to its record
              // number, so later runs take the else branch.
              MainDBConnectionMethod.UpdateImagefname1(con, cardAll.CardExt.imagefname1, SyncDBConnectionMethod.GetCardRecNo(con, cardAll.SyncData.sync_id));
          }
          else
          {
              if (!File.Exists(imagePath + "\\Fore\\" + cardAll.CardExt.imagefname1))
              {
                  Bitmap bmp = MainDBConnectionMethod.CreateCardImage(1080, 653, cardAll.Card, 1);
                  bmp.Save(imagePath + "\\Fore\\" + cardAll.CardExt.imagefname1, ImageFormat.Jpeg);
                  bmp.Dispose();
                  MainDBConnectionMethod.UpdateImagefname1(con, cardAll.CardExt.imagefname1, SyncDBConnectionMethod.GetCardRecNo(con, cardAll.SyncData.sync_id));
                  // correct_status is set to -1 only when a card already had a name but its file
                  // was missing and had to be rendered again.
                  cardAll.SyncData.correct_status = -1;
              }
          }

          // 画像変換
          String cmdExe = Directory.GetCurrentDirectory() + "\\ConvertMeishiImg.exe";
          Process process1 = new Process();
          process1.StartInfo.FileName = cmdExe;
          // Arguments in order: source file name, source folder, the three output paths for JPEG,
          // TIFF and thumbnail, then the front DegreeFore value. Each is quoted so paths
          // containing spaces reach the converter as one argument.
          process1.StartInfo.Arguments = QuoteArgument(cardAll.CardExt.imagefname1) + " " + QuoteArgument(imagePath + "\\Fore") + " " + QuoteArgument(tempFileJpgFore) + " " + QuoteArgument(tempFileTiffFore) + " " + QuoteArgument(tempFileThumFore) + " " + QuoteArgument(cardAll.cardImage.DegreeFore);
          process1.StartInfo.CreateNoWindow = true;
          process1.StartInfo.UseShellExecute = false;
          // Start, WaitForExit and Dispose each run on a thread-pool task, so the calling thread
          // is not blocked while the converter runs. The exit code is not read; success is judged
          // only by the output files checked below.
          await Task.Factory.StartNew(() =>
          {
              process1.Start();
          });

          await Task.Factory.StartNew(() =>
          {
              process1.WaitForExit();
          });

          await Task.Factory.StartNew(() =>
          {
              process1.Dispose();
          });


          // ファイルの存在チェック
          
          if (!File.Exists(tempFileJpgFore))
          {
              throw new JpgFileNotFoundException(tempFileJpgFore + "(JPG)が存在しませんt。");
          }
          
          if (!File.Exists(tempFileTiffFore))
          {
              throw new TiffFileNotFoundException(tempFileTiffFore + "(TIFF)が存在しませんt。");
          }
          
          if (!File.Exists(tempFileThumFore))
          {
              throw new JpgFileNotFoundException(tempFileThumFore + "(THUM)が存在しませんt。");
          }

          // The temp file already existed as zero bytes, so a zero length means the converter
          // wrote no TIFF output. That case is reported as a binarization failure.
          if (new FileInfo(tempFileTiffFore).Length == 0)
          {
              throw new BinarizationException(tempFileTiffFore + "(TIFF)の二値化に失敗しました。");
          }


          // JPGファイル
          MemoryStream imagefname1DataJpg = new MemoryStream();
          Image imagefname1Jpg;
          // Bitmap.FromFile keeps the file locked until the image is disposed. Disposing right
          // after re-encoding lets the File.Delete calls at the end succeed.
          Task<Image> taskFname1Jpg = Task.Factory.StartNew(() =>
          {
            return Bitmap.FromFile(tempFileJpgFore);
          });
          imagefname1Jpg = await taskFname1Jpg;
          await Task.Factory.StartNew(() =>
          {
            // Re-encodes the loaded image into memory as JPEG. The stream's position is left at
            // the end of the written data.
            imagefname1Jpg.Save(imagefname1DataJpg, ImageFormat.Jpeg);
          });
          imagefname1Jpg.Dispose();


          // TIFFファイル
          MemoryStream imagefname1DataTiff = new MemoryStream();
          Image imagefname1Tiff;
          Task<Image> taskFname1Tiff = Task.Factory.StartNew(() =>
          {
            return Bitmap.FromFile(tempFileTiffFore);
          });
          imagefname1Tiff = await taskFname1Tiff;
          await Task.Factory.StartNew(() =>
          {
            // The TIFF output is re-encoded with ImageFormat.Tiff, unlike the other two outputs,
            // which are stored as JPEG.
            imagefname1Tiff.Save(imagefname1DataTiff, ImageFormat.Tiff);
          });
          imagefname1Tiff.Dispose();


          // THUMファイル
          MemoryStream imagefname1DataThum = new MemoryStream();
          Image imagefname1Thum;
          Task<Image> taskFname1Thum = Task.Factory.StartNew(() =>
          {
            return Bitmap.FromFile(tempFileThumFore);
          });
          imagefname1Thum = await taskFname1Thum;
          await Task.Factory.StartNew(() =>
          {
            imagefname1Thum.Save(imagefname1DataThum, ImageFormat.Jpeg);
          });
          imagefname1Thum.Dispose();



          // The back temp files are created even when there is no back image. They are deleted
          // with the rest at the end.
          String tempFileJpgBack = Path.GetTempFileName();
          String tempFileTiffBack = Path.GetTempFileName();
          String tempFileThumBack = Path.GetTempFileName();

          // The back streams stay null when there is no back name or its file is missing, and the
          // null values are what get assigned to cardImage.
          MemoryStream imagefname2DataJpg = null;
          MemoryStream imagefname2DataTiff = null;
          MemoryStream imagefname2DataThum = null;

          // 裏面画像
          if (cardAll.CardExt.imagefname2 != "")
          {
              // 画像ファイルがない場合のみNull
              if (!File.Exists(imagePath + "\\Back\\" + cardAll.CardExt.imagefname2))
              {
                  // A back name whose file is missing is cleared both in memory and in the
                  // database. After that, the card is treated as single-sided.
                  cardAll.CardExt.imagefname2 = "";
                  MainDBConnectionMethod.UpdateImagefname2(con, cardAll.CardExt.imagefname2, SyncDBConnectionMethod.GetCardRecNo(con, cardAll.SyncData.sync_id));
              }
              else
              {
                  // 画像変換
                  Process process2 = new Process();
                  process2.StartInfo.FileName = cmdExe;
                  // Same argument layout as the front conversion, but with the Back folder, the
                  // back temp paths and DegreeBack.
                  process2.StartInfo.Arguments = QuoteArgument(cardAll.CardExt.imagefname2) + " " + QuoteArgument(imagePath + "\\Back") + " " + QuoteArgument(tempFileJpgBack) + " " + QuoteArgument(tempFileTiffBack) + " " + QuoteArgument(tempFileThumBack) + " " + QuoteArgument(cardAll.cardImage.DegreeBack);
                  process2.StartInfo.CreateNoWindow = true;
                  process2.StartInfo.UseShellExecute = false;
                  await Task.Factory.StartNew(() =>
                  {
                      process2.Start();
                  });

                  await Task.Factory.StartNew(() =>
                  {
                      process2.WaitForExit();
                  });

                  await Task.Factory.StartNew(() =>
                  {
                      process2.Dispose();
                  });


                  // ファイルの存在チェック
                  if (!System.IO.File.Exists(tempFileJpgBack))
                  {
                      throw new JpgFileNotFoundException(tempFileJpgBack + "[JPG:裏]が存在しませんt。");
                  }
                  if (!System.IO.File.Exists(tempFileTiffBack))
                  {
                      throw new TiffFileNotFoundException(tempFileTiffBack + "[TIFF:裏]が存在しませんt。");
                  }
                  if (!System.IO.File.Exists(tempFileThumBack))
                  {
                      // A missing thumbnail throws JpgFileNotFoundException, not
                      // ThumFileNotFoundException, so callers must catch that type for this case.
                      throw new JpgFileNotFoundException(tempFileThumBack + "[THUM:裏]が存在しませんt。");
                  }



                  // As on the front, a zero-length TIFF means the converter did not overwrite the
                  // empty temp file.
                  if (new FileInfo(tempFileTiffBack).Length == 0)
                  {
                      throw new BinarizationException(tempFileTiffBack + "[TIFF:裏]の二値化に失敗しました。");
                  }

                  // JPGファイル
                  imagefname2DataJpg = new MemoryStream();
                  Image imagefname2Jpg;
                  Task<Image> taskFname2Jpg = Task.Factory.StartNew(() =>
                    { return Bitmap.FromFile(tempFileJpgBack); }
                  );
                  imagefname2Jpg = await taskFname2Jpg;
                  await Task.Factory.StartNew(() =>
                  {
                      imagefname2Jpg.Save(imagefname2DataJpg, ImageFormat.Jpeg);
                  });
                  imagefname2Jpg.Dispose();


                  // TIFFファイル
                  imagefname2DataTiff = new MemoryStream();
                  Image imagefname2Tiff;
                  Task<Image> taskFname2Tiff =Task.Factory.StartNew(() =>
                    { return Bitmap.FromFile(tempFileTiffBack); }
                  );
                  imagefname2Tiff = await taskFname2Tiff;
                  await Task.Factory.StartNew(() =>
                  {
                      imagefname2Tiff.Save(imagefname2DataTiff, ImageFormat.Tiff);
                  });
                  imagefname2Tiff.Dispose();


                  // THUMファイル
                  imagefname2DataThum = new MemoryStream();
                  Image imagefname2Thum;
                  Task<Image> taskFname2Thum = Task.Factory.StartNew(()=>
                    { return Bitmap.FromFile(tempFileThumBack); }
                  );
                  imagefname2Thum = await taskFname2Thum;
                  await Task.Factory.StartNew(() =>
                  {
                      imagefname2Thum.Save(imagefname2DataThum, ImageFormat.Jpeg);
                  });
                  imagefname2Thum.Dispose();
              }
          }

          // テーブルにバイナリデータセット
          cardAll.cardImage.JpgFore = imagefname1DataJpg;
          cardAll.cardImage.TiffFore = imagefname1DataTiff;
          cardAll.cardImage.JpgBack = imagefname2DataJpg;
          cardAll.cardImage.TiffBack = imagefname2DataTiff;
          cardAll.cardImage.ThumFore = imagefname1DataThum;
          cardAll.cardImage.ThumBack = imagefname2DataThum;


          //一時ファイル削除
          File.Delete(tempFileJpgFore);
          File.Delete(tempFileTiffFore);
          File.Delete(tempFileThumFore);
          File.Delete(tempFileJpgBack);
          File.Delete(tempFileTiffBack);
          File.Delete(tempFileThumBack);

          return cardAll;
        }

        /// <summary>
        /// Quotes one value for a Windows command line. Backslashes are counted and emitted only
        /// when the next character is known. Before a double quote, n backslashes become 2n+1
        /// followed by the quote, e.g. a"b becomes "a\"b". Before any other character they are kept
        /// as they are, e.g. C:\x stays "C:\x". Trailing backslashes are doubled so they do not
        /// escape the closing quote: C:\dir\ becomes "C:\dir\\".
        /// </summary>
        private static string QuoteArgument(object value)
        {
            // Convert.ToString turns non-string values such as the rotation values into text
            // before quoting.
            string text = Convert.ToString(value) ?? "";
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in text)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // A run of backslashes is written only once the following character shows whether
                // it needs doubling.
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            // After the loop, backslashes holds the count of trailing backslashes, which must be
            // doubled before the closing quote.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Prints the number of sync records found through the connection, followed by a blank
        /// line. dbPath and webUrl do not affect the output.
        /// </summary>
        public void CheckAccessDBData(OleDbConnection con, string dbPath, string webUrl)
        {
            Console.WriteLine("参照件数："+SyncDBConnectionMethod.GetSyncRecordCount(con));
            Console.WriteLine("");
        }


        public void MeishiSyncDataRequestGetJsonSerializeSimple(CardSync objCardSync,
            OleDbConnection con, String imagePath)
        {

            // Loads sync record 12 and card record 263 by fixed ids. Serializing and then parsing
            // with DynamicJson turns each result into a dynamic JSON object, so members like
            // CardExt.imagefname1 are resolved at run time.
            var cardAll = new CardAll
            {
                SyncData = DynamicJson.Parse(DynamicJson.Serialize(SyncDBConnectionMethod.GetOneSyncData(con, 12))),    
                Card = DynamicJson.Parse(DynamicJson.Serialize(MainDBConnectionMethod.GetOneCardData(con, 263))),
                CardExt = DynamicJson.Parse(DynamicJson.Serialize(MainDBConnectionMethod.GetOneCardExtData(con, 263))),
            };
            // Copies the front and back file names and the image folder into a CardImageSyncData.
            // This object is not returned or stored beyond this method.
            var cardImage = new CardImageSyncData
            {
                ImagefnameFore = cardAll.CardExt.imagefname1,
                ImagefnameBack = cardAll.CardExt.imagefname2,
                ImagePath = imagePath
            };

            cardImage.CutSettingData = 6;
        }
    }

    //独自例外クラス
    public class MyBindingException : Exception { };
    /// <summary>
    /// Thrown when the converter's JPEG output file is missing, and also for a missing thumbnail
    /// output.
    /// </summary>
    public class JpgFileNotFoundException : Exception
    {
        public JpgFileNotFoundException() { }
        public JpgFileNotFoundException(string message) : base(message) { }
    };
    public class ThumFileNotFoundException : Exception { };         //ThumFileNotFoundException
    /// <summary>
    /// Thrown when the converter's TIFF output file is missing.
    /// </summary>
    public class TiffFileNotFoundException : Exception
    {
        public TiffFileNotFoundException() { }
        public TiffFileNotFoundException(string message) : base(message) { }
    };
    /// <summary>
    /// Thrown when the TIFF output exists but is zero bytes long.
    /// </summary>
    public class BinarizationException : Exception
    {
        public BinarizationException() { }
        public BinarizationException(string message) : base(message) { }
    };
    
}
