/*
 * Reads and writes business-card data in an OLE DB database and saves or draws card images. The
 * card data lives in CardTable, with its AddressTable, VisitTable and ExtendFieldCheckTable rows,
 * plus GroupTable and the history and keyword tables. Every database method takes a connection the
 * caller has already opened and builds its own commands, most with values joined into the SQL text
 * and single quotes escaped through Chr(39). GetCardAll assembles a CardAll from the card, visit,
 * address and flag rows. RegisterCardAll and UpdateCardAll write one back, resolving the group
 * through SearchGroupName and CreateNewGroup; a failed registration is removed with DeleteCardAll
 * and reported as SkipException. New keys are read with SELECT @@IDENTITY right after each insert
 * on the same connection, so no other insert may run on that connection in between.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
	/// <summary>
	/// Every member is static and no state is kept between calls. The connection passed in is never
	/// opened or closed here, so its lifetime stays with the caller.
	/// </summary>
	public class MainDBConnectionMethod
	{
		/// <summary>
		/// Reads the string value BaseAddress from a per-user registry key opened read-only. When
		/// either the key or the value is missing, the hard-coded default address is returned
		/// instead, so the result is never null. A value stored as a non-string registry type makes
		/// the cast throw InvalidCastException.
		/// </summary>
		public static string GetRegistryKeyBaseaddress()
		{
			string result;
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\AlriTor\\THE 名刺管理", false);
			if (registryKey == null)
			{
				result = "https://cloud.alritor.jp/";
			}
			else
			{
				string baseAddress = (string)registryKey.GetValue("BaseAddress");
				// The key is closed before the null test, so both branches leave it released.
				registryKey.Close();
				if (baseAddress == null)
				{
					result = "https://cloud.alritor.jp/";
				}
				else
				{
					result = baseAddress;
				}
			}
			return result;
		}

		/// <summary>
		/// True when ExtendFieldCheckTable holds at least one row for the card. UpdateCardAll uses
		/// this to choose between updating the ten flag rows and inserting them.
		/// </summary>
		public static bool HasExtendFieldCheck(OleDbConnection oc, int RecNo)
		{
			int temp_num = 0;
			OleDbCommand temp_command = new OleDbCommand("SELECT            COUNT(RecNo) AS Num FROM              ExtendFieldCheckTable HAVING         (RecNo = "
				+ RecNo + ")", oc);
			temp_num = (int)temp_command.ExecuteScalar();
			if (temp_num > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True when AddressTable already has a row for this card and page number; callers pass
		/// page 1 or 2. UpdateCardAll uses it to choose between UPDATE and INSERT for each address.
		/// </summary>
		public static bool HasAddress(OleDbConnection oc, int RecNo, int PageNo)
		{
			int temp_num = 0;
			OleDbCommand temp_command = new OleDbCommand("SELECT            COUNT(PageNo) AS Num FROM              AddressTable HAVING         (RecNo = " + RecNo + ") AND (PageNo = " + PageNo + ")", oc);
			temp_num = (int)temp_command.ExecuteScalar();
			if (temp_num > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Counts cards whose IMAGE2_DATA equals the given name, sent as a positional ? parameter.
		/// A null name is sent as an empty string, so it matches empty values, never NULL columns,
		/// because a comparison with NULL is never true in SQL.
		/// </summary>
		public static bool HasSameImagefname2(OleDbConnection oc, string imagefname2)
		{
			int temp_num;

			OleDbCommand temp_command = new OleDbCommand("SELECT            COUNT(IMAGE2_DATA) AS Num FROM             CardTable HAVING         (IMAGE2_DATA = ?)", oc);
			temp_command.Parameters.Add("@imagefname2", OleDbType.VarWChar).Value = imagefname2 ?? "";
			temp_num = (int)temp_command.ExecuteScalar();
			if (temp_num > 0)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Same check as HasSameImagefname2, for the front image column IMAGE1_DATA. Both catch
		/// blocks throw the caught exception again, so any query failure still reaches the caller;
		/// RegisterCardImage turns it into SkipException.
		/// </summary>
		public static bool HasSameImagefname1(OleDbConnection oc, string imagefname1)
		{
			int temp_num = 0;
			OleDbCommand temp_command = new OleDbCommand("SELECT            COUNT(IMAGE1_DATA) AS Num FROM             CardTable HAVING         (IMAGE1_DATA = ?)", oc);
			temp_command.Parameters.Add("@imagefname1", OleDbType.VarWChar).Value = imagefname1 ?? "";
			try
			{
				temp_num = (int)temp_command.ExecuteScalar();
			}
			catch (NullReferenceException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				throw e;
			}
			if (temp_num > 0)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Stores the front image name and sets the card's Check flag in one statement. f maps null
		/// and "" to DBNull.Value, so the column becomes NULL rather than empty text; the
		/// HasSameImagefname lookups send "" instead.
		/// </summary>
		public static void UpdateImagefname1(OleDbConnection oc, string imagefname1, int RecNo)
		{
			Func<string, object> f = (x => { if (x == null || x == "") return DBNull.Value; else return x; });
			OleDbCommand temp_command = new OleDbCommand("UPDATE          CardTable SET                  IMAGE1_DATA = ?, [Check] = True WHERE             (CardTable.RecNo = " + RecNo + ")", oc);
			temp_command.Parameters.Add("@imagefname1", OleDbType.VarWChar).Value = f(imagefname1);
			temp_command.ExecuteNonQuery();
		}

		/// <summary>
		/// Same as UpdateImagefname1 for the back image column IMAGE2_DATA, also setting Check.
		/// </summary>
		public static void UpdateImagefname2(OleDbConnection oc, string imagefname2, int RecNo)
		{
			Func<string, object> f = (x => { if (x == null || x == "") return DBNull.Value; else return x; });
			OleDbCommand temp_command = new OleDbCommand("UPDATE          CardTable SET                  IMAGE2_DATA = ?, [Check] = True WHERE             (CardTable.RecNo = " + RecNo + ")", oc);
			temp_command.Parameters.Add("@imagefname2", OleDbType.VarWChar).Value = f(imagefname2);
			temp_command.ExecuteNonQuery();
		}


		/// <summary>
		/// Returns how many CardTable rows have Trash = false, which excludes cards that
		/// TrueCardTrash has marked.
		/// </summary>
		public static int GetSyncTable_CardNum(OleDbConnection oc)
		{
			int temp_num;

			OleDbCommand temp_command = new OleDbCommand("SELECT            COUNT(RecNo) AS RecordNum FROM              CardTable HAVING            (Trash = false)", oc);
			temp_num = (int)temp_command.ExecuteScalar();

			return temp_num;
		}


		/// <summary>
		/// The count runs first so that the second query is only made when a row exists. Without a
		/// row, ExecuteScalar would return null and ToString would throw; instead the default label
		/// 'グループ未設定' is returned. RegisterCardAll and UpdateCardAll store a card without a group
		/// under that same label. A NULL Name gives "", since DBNull.ToString returns an empty
		/// string.
		/// </summary>
		public static string GetGroupName(OleDbConnection con, int GroupNo)
		{
			string temp_groupname = "グループ未設定";
			OleDbCommand temp_command = new OleDbCommand("SELECT            COUNT(Name) AS Num FROM              GroupTable HAVING         (GroupNo = " + GroupNo + ")", con);
			if ((int)temp_command.ExecuteScalar() != 0)
			{
				temp_command = new OleDbCommand("SELECT            Name FROM              GroupTable WHERE             (GroupNo = " + GroupNo + ") ", con);
				temp_groupname = temp_command.ExecuteScalar().ToString();
			}
			return temp_groupname;
		}


		/// <summary>
		/// Builds a CardAll for one RecNo in three reads: the card joined to its visit row, then
		/// its address rows, then its extension flags. The join is INNER, so a card without a
		/// VisitTable row yields no rows, and the method returns a CardAll whose Card is null.
		/// Format with 'yyyy/mm/dd hh:nn:ss' uses the database's date format codes, where nn means
		/// minutes.
		/// </summary>
		public static CardAll GetCardAll(OleDbConnection con, int RecNo)
		{
			/* 名刺情報取得 */
			string temp_sql = "SELECT            CardTable.RecNo, " +
				"CardTable.FrontRecNo, " +
				"CardTable.NameR, " +
				"CardTable.CNameR, " +
				"CardTable.Rank, " +
				"CardTable.CName, " +
				"CardTable.Prefix, " +
				"CardTable.Assign, " +
				"CardTable.Title, " +
				"CardTable.Creator, " +
				"CardTable.Mark1, " +
				"CardTable.Mark2, " +
				"CardTable.Mark3, " +
				"CardTable.Mark4, " +
				"CardTable.Mark5, " +
				"CardTable.Mark6, " +
				"CardTable.Mark7, " +
				"CardTable.Mark8, " +
				"CardTable.SendCheck3, " +
				"CardTable.FName, " +
				"CardTable.LName, " +
				"CardTable.FNameR, " +
				"CardTable.LNameR, " +
				"CardTable.NameOrder, " +
				"CardTable.ImageType, " +
				"CardTable.RecSide, " +
				"CardTable.IMAGE1_DEG, " +
				"CardTable.IMAGE2_DEG, " +
				"CardTable.RecLanguage, " +
				"VisitTable.[Date] AS VisitDate, " +
				"VisitTable.Place AS VisitPlace, " +
				"VisitTable.Subject AS VisitSubject, " +
				"VisitTable.[Memo] AS VisitMemo, " +
				"VisitTable.Remark AS VisitRemark, " +
				"CardTable.IMAGE1_DATA, " +
				"CardTable.IMAGE2_DATA, " +
				"Format(CardTable.CreateDate, 'yyyy/mm/dd hh:nn:ss') AS CreateDateTime, " +
				"Format(CardTable.OfficialDate, 'yyyy/mm/dd hh:nn:ss') AS ModifyDateTime, " +
				"CardTable.GroupNo " +
				"FROM              (CardTable INNER JOIN " +
				"VisitTable ON CardTable.RecNo = VisitTable.RecNo) " +
				"WHERE             (CardTable.RecNo = " + RecNo + ") ORDER BY       CardTable.RecNo";

			OleDbDataAdapter temp_DataAdapter = new OleDbDataAdapter(temp_sql, con);

			/* 名刺テーブルから名刺情報を取得 */
			DataSet temp_DataSet = new DataSet("Cards");

			// Fill loads every result row into memory before the loop, so GetGroupName can run
			// further commands on con while the rows are walked.
			temp_DataAdapter.Fill(temp_DataSet, "Cards");

			DataTable temp_data_table = temp_DataSet.Tables["Cards"];

			CardAll temp_recs = new CardAll();

			//見開き名刺は裏面レコードの無視
			int temp_count = 0;
			// Cuts stored image names to at most 16 characters; for example, a 20-character name
			// keeps its first 16. Column values pass through ToString first, so a NULL column
			// arrives here as "" and the null branch is reached only by a direct null.
			Func<string, string> imageText = delegate (string imagefname)
			{
				if (imagefname == null)
				{
					return null;
				}
				if (imagefname.Count() > 16)
				{
					return imagefname.Substring(0, 16);
				}
				else
				{
					return imagefname;
				}
			};
			// Only a row with FrontRecNo 0 fills temp_recs; other rows are ignored, and if several
			// rows qualify the last one wins. Every int and bool field is cast directly, so a NULL
			// in a column such as NameOrder, Rank or Mark1 throws InvalidCastException.
			foreach (DataRow temp_record in temp_data_table.Rows)
			{
				temp_count = (int)temp_record["FrontRecNo"];
				if (temp_count == 0)
				{
					// Card.create_datetime and CardExt.createdatetime take ModifyDateTime, which
					// is OfficialDate. CardExt.modifydatetime takes CreateDateTime, which is
					// CreateDate. RegisterCardAll and UpdateCardAll write these fields back to the
					// same columns they came from here. group is resolved to its name through
					// GetGroupName.
					temp_recs = new CardAll()
					{
						Card = new Card()
						{
							fname = temp_record["FName"].ToString(),
							lname = temp_record["LName"].ToString(),
							fnamer = temp_record["FNameR"].ToString(),
							lnamer = temp_record["LNameR"].ToString(),
							cname = temp_record["CName"].ToString(),
							cnamer = temp_record["CNameR"].ToString(),
							nameorder = (int)temp_record["NameOrder"],
							prefix = temp_record["Prefix"].ToString(),
							assign = temp_record["Assign"].ToString(),
							title = temp_record["Title"].ToString(),
							group = GetGroupName(con, (int)temp_record["GroupNo"]),
							create_datetime = temp_record["ModifyDateTime"].ToString(),
							language = (int)temp_record["RecLanguage"],
							creator = temp_record["Creator"].ToString(),
							address1 = null,
							address2 = null,
						},
						CardExt = new CardExt()
						{
							visitdate = temp_record["VisitDate"].ToString(),
							visitplace = temp_record["VisitPlace"].ToString(),
							visitsubject = temp_record["VisitSubject"].ToString(),
							visitremark = temp_record["VisitRemark"].ToString(),
							visitmemo = temp_record["VisitMemo"].ToString(),
							modifydatetime = temp_record["CreateDateTime"].ToString(),
							createdatetime = temp_record["ModifyDateTime"].ToString(),
							mark1 = (bool)temp_record["Mark1"],
							mark2 = (bool)temp_record["Mark2"],
							mark3 = (bool)temp_record["Mark3"],
							mark4 = (bool)temp_record["Mark4"],
							mark5 = (bool)temp_record["Mark5"],
							mark6 = (bool)temp_record["Mark6"],
							mark7 = (bool)temp_record["Mark7"],
							mark8 = (bool)temp_record["Mark8"],
							rank = (int)temp_record["Rank"],
							imagefname1 = imageText(temp_record["IMAGE1_DATA"].ToString()),
							imagefname2 = imageText(temp_record["IMAGE2_DATA"].ToString()),
							imagetype = (int)temp_record["ImageType"],
							recside = (int)temp_record["RecSide"],
						},
						cardImage = new CardImage()
						{
							DegreeFore = (int)temp_record["IMAGE1_DEG"],
							DegreeBack = (int)temp_record["IMAGE2_DEG"]
						}

					};
				}
			}

			// With no qualifying row, the empty CardAll is returned before the address and flag
			// queries, so callers must test Card for null.
			if (temp_recs.Card == null)
			{
				return temp_recs;
			}
			/* 名刺と住所情報の結合 */
			string temp_result2 = "SELECT            PageNo, Place, Zip, Tel1, Tel2, Tel3, Fax, Email, Url, Skype, Country, Address_1, Address_2, Address_3, Address_4, AddressOrder, Tel4 FROM              AddressTable WHERE             (RecNo = " + RecNo + ") ";
			OleDbCommand temp_command_add = new OleDbCommand(temp_result2, con);
			OleDbDataReader reader_add = temp_command_add.ExecuteReader();

			//// 住所数だけ繰り返す
			Func<int, string> getText = (x => { if (!reader_add.IsDBNull(x)) return reader_add.GetString(x); else return null; });
			// Page 1 fills address1 and page 2 fills address2. Any other PageNo is skipped, and a
			// second row for the same page replaces the first. getText turns NULL text columns
			// into null, but AddressOrder is read with GetInt32 and throws on NULL.
			while (reader_add.Read())
			{
				if (reader_add.GetInt32(0) == 1) //// 表住所
				{
					//// 住所項目
					temp_recs.Card.address1 = new Address
					{
						place = getText(1),
						zip = getText(2),
						tel1 = getText(3),
						tel2 = getText(4),
						tel3 = getText(5),
						fax = getText(6),
						email = getText(7),
						url = getText(8),
						skype = getText(9),
						country = getText(10),
						address_1 = getText(11),
						address_2 = getText(12),
						address_3 = getText(13),
						address_4 = getText(14),
						addressorder = reader_add.GetInt32(15),
						tel4 = getText(16)
					};
				}
				else if (reader_add.GetInt32(0) == 2) //// 裏住所
				{
					//// 住所項目
					temp_recs.Card.address2 = new Address
					{
						place = getText(1),
						zip = getText(2),
						tel1 = getText(3),
						tel2 = getText(4),
						tel3 = getText(5),
						fax = getText(6),
						email = getText(7),
						url = getText(8),
						skype = getText(9),
						country = getText(10),
						address_1 = getText(11),
						address_2 = getText(12),
						address_3 = getText(13),
						address_4 = getText(14),
						addressorder = reader_add.GetInt32(15),
						tel4 = getText(16)
					};
				}
			}

			// The address reader is closed before the flag query opens the next reader, so only
			// one reader is open on con at a time.
			reader_add.Close();

			/* 拡張項目 */
			string temp_result_extend = "SELECT            ExtFieldCheck FROM              ExtendFieldCheckTable WHERE             (RecNo = " + RecNo + ") ORDER BY       ExtFieldNo";

			OleDbCommand temp_command_extend = new OleDbCommand(temp_result_extend, con);

			OleDbDataReader reader_extend = temp_command_extend.ExecuteReader();

			int count_extend = 0;

			// Flags are assigned by position in ExtFieldNo order: the first row goes to extmark1
			// and the tenth to extmark10. Rows after the tenth are read but dropped.
			// RegisterCardAll writes numbers 131 to 140 for extmark1 to extmark10, so positions
			// match only while all ten rows exist. If one is missing, the later flags shift down
			// one place, and fields with no row keep their default.
			while (reader_extend.Read())
			{
				switch (count_extend)
				{
					case 0:
						temp_recs.CardExt.extmark1 = reader_extend.GetBoolean(0);
						break;
					case 1:
						temp_recs.CardExt.extmark2 = reader_extend.GetBoolean(0);
						break;
					case 2:
						temp_recs.CardExt.extmark3 = reader_extend.GetBoolean(0);
						break;
					case 3:
						temp_recs.CardExt.extmark4 = reader_extend.GetBoolean(0);
						break;
					case 4:
						temp_recs.CardExt.extmark5 = reader_extend.GetBoolean(0);
						break;
					case 5:
						temp_recs.CardExt.extmark6 = reader_extend.GetBoolean(0);
						break;
					case 6:
						temp_recs.CardExt.extmark7 = reader_extend.GetBoolean(0);
						break;
					case 7:
						temp_recs.CardExt.extmark8 = reader_extend.GetBoolean(0);
						break;
					case 8:
						temp_recs.CardExt.extmark9 = reader_extend.GetBoolean(0);
						break;
					case 9:
						temp_recs.CardExt.extmark10 = reader_extend.GetBoolean(0);
						break;
					default:
						break;
				}
				count_extend++;
			}

			reader_extend.Close();
			return temp_recs;
		}


		/// <summary>
		/// Inserts a new card with its group, address, visit and extension rows and returns the new
		/// RecNo. cardAll is changed in place first: nameorder becomes 1 for language 1 and 0 for
		/// any other language, and a null or empty group becomes the default label. Failures before
		/// the CardTable insert, such as an unparsable date, propagate unchanged. Failures in the
		/// address, visit or flag inserts end in DeleteCardAll and SkipException.
		/// </summary>
		public static int RegisterCardAll(OleDbConnection con, CardAll cardAll)
		{
			/***表記変更***/
			if (cardAll.Card.language != 1)
			{
				cardAll.Card.nameorder = 0;
			}
			else
			{
				cardAll.Card.nameorder = 1;
			}
			/***表記変更***/

			/* グループ名からグループ番号を検索、無いならば新規登録 */
			if (cardAll.Card.group == "" || cardAll.Card.group == null)
			{
				cardAll.Card.group = "グループ未設定";
			}
			// A missing group is inserted before the card itself, so the new GroupTable row
			// remains even if the card insert fails afterwards.
			int GroupNo = SearchGroupName(con, cardAll.Card.group);
			if (GroupNo == 0)
			{
				GroupNo = CreateNewGroup(con, cardAll.Card.group);
			}
			/* TheMeishi5でのカードレコード登録 */

			/* 漢字氏名と漢字読み氏名を合成 */
			Func<string, string> z = (x => { if (x == "" || x == null) { return "NULL"; } else { return "'" + x.Replace("'", "' + Chr(39) + '") + "'"; } });

			// z renders a value as an SQL literal: null or "" becomes the bare word NULL, and any
			// other text is quoted with each ' rewritten as ' + Chr(39) + '. For example, it's
			// becomes 'it' + Chr(39) + 's'. fullname joins the name parts, fname first for order 1
			// and lname first otherwise; fname "A", lname "B", order 0 gives "BA". It treats the
			// text "NULL" like null and returns "" when both parts are missing, which z then
			// stores as NULL. Results longer than 50 characters are cut to their first 49.
			Func<string, string, int, string> fullname = (fname, lname, order) =>
			{
				if (fname == "NULL" || fname == null)
				{
					if (lname == "NULL" || lname == null)
						return "";
				}

				if (fname == "NULL" || fname == null) fname = "";
				else if (lname == "NULL" || lname == null) lname = "";

				string r = "";
				if (order == 1) r = fname + lname;
				else r = lname + fname;

				if (r.Length > 50) r = r.Substring(0, 49);

				return r;
			};
			// An address counts as present unless it is null, or every text field is null and
			// addressorder is 0. Empty strings count as present, so an address made only of "" is
			// still inserted, with z turning each field into NULL.
			Func<Address, bool> CheckAddress = (x =>
			{
				if (x == null)
					return false;
				else
					if (x.place == null && x.zip == null && x.country == null && x.address_1 == null && x.address_2 == null && x.address_3 == null && x.address_4 == null &&
					x.addressorder == 0 && x.tel1 == null && x.tel2 == null && x.tel3 == null && x.tel4 == null && x.fax == null && x.email == null && x.url == null && x.skype == null)
					return false;
				else
					return true;
			});
			// Rank 0 is stored as 2 and any other rank is kept, so 0 gives 2 and 3 gives 3.
			Func<int, int> p = (x => { if (x == 0) return 2; else return x; });

			// The INSERT below parses create_datetime with DateTime.Parse, which uses the current
			// culture, and writes it as a #yyyy/MM/dd HH:mm:ss# literal into OfficialDate.
			// CreateDate takes CardExt.modifydatetime, or SyncData.modify_datetime when that is
			// empty. Booleans are joined into the SQL as True or False, SendCheck1 to SendCheck4
			// are always 0, and HcIndexN and HcIndexC come from GetHcIndex of the reading name and
			// the company reading.
			int RecNo = 0;

			/*CardTableも当然登録*/
			OleDbCommand temp_command = new OleDbCommand(
			"INSERT INTO  " +
				"CardTable(" +
				"Name, " +
				"NameR, " +
				"FName, " +
				"LName, " +
				"FNameR, " +
				"LNameR, " +
				"CName, " +
				"CNameR, " +
				"HcIndexN, " +
				"HcIndexC, " +
				"NameOrder, " +
				"Prefix, " +
				"Assign, " +
				"Title, " +
				"GroupNo, " +
				"OfficialDate, " +
				"CreateDate, " +
				"RecLanguage, " +
				"Creator, " +
				"Mark1, " +
				"Mark2, " +
				"Mark3, " +
				"Mark4, " +
				"Mark5, " +
				"Mark6, " +
				"Mark7, " +
				"Mark8, " +
				"Rank, " +
				"ImageType, " +
				"RecSide, " +
				"SendCheck1, " +
				"SendCheck2, " +
				"SendCheck3, " +
				"SendCheck4, " +
				"IMAGE1_DATA, " +
				"IMAGE2_DATA" +
				")VALUES" +
  "          (" +
				z(fullname(cardAll.Card.fname, cardAll.Card.lname, cardAll.Card.nameorder)) + ", " +
				z(fullname(cardAll.Card.fnamer, cardAll.Card.lnamer, cardAll.Card.nameorder)) + ", " +
				z(cardAll.Card.fname) + ", " +
				z(cardAll.Card.lname) + ", " +
				z(cardAll.Card.fnamer) + ", " +
				z(cardAll.Card.lnamer) + ", " +
				z(cardAll.Card.cname) + ", " +
				 z(cardAll.Card.cnamer) + ", " +
				 GetHcIndex(fullname(cardAll.Card.fnamer, cardAll.Card.lnamer, cardAll.Card.nameorder))
				 + ", " + GetHcIndex(cardAll.Card.cnamer) + ", " +
				cardAll.Card.nameorder + ", " +
				z(cardAll.Card.prefix) + ", " +
				z(cardAll.Card.assign) + ", " +
				z(cardAll.Card.title) + ", " +
				GroupNo + ", " +
				"#" + DateTime.Parse(cardAll.Card.create_datetime).ToString("yyyy/MM/dd HH:mm:ss") + "#, "+
				"#" + DateTime.Parse(
				((cardAll.CardExt.modifydatetime == null || cardAll.CardExt.modifydatetime == "")
				? cardAll.SyncData.modify_datetime
				: cardAll.CardExt.modifydatetime
				)).ToString("yyyy/MM/dd HH:mm:ss") + "#, " +
				cardAll.Card.language + ", " +
				 z(cardAll.Card.creator) + ", " +
				 cardAll.CardExt.mark1 + ", " +
				 cardAll.CardExt.mark2 + ", " +
				 cardAll.CardExt.mark3 + ", " +
				 cardAll.CardExt.mark4 + ", " +
				 cardAll.CardExt.mark5 + ", " +
				 cardAll.CardExt.mark6 + ", " +
				 cardAll.CardExt.mark7 + ", " +
				 cardAll.CardExt.mark8 + ", " +
				 p(cardAll.CardExt.rank) + ", " +
				 cardAll.CardExt.imagetype + ", " +
				cardAll.CardExt.recside + ", " +
				"0" + ", " +
				"0" + ", " +
				"0" + ", " +
				"0" + ", " +
				z(cardAll.CardExt.imagefname1) + ", " +
				z(cardAll.CardExt.imagefname2) +
  ")", con);

			// The CardTable insert runs on the connection without the transaction below. A later
			// SkipException therefore deletes the card again (DeleteCardAll).
			temp_command.ExecuteNonQuery();

			/* RecNoを取得 */
			OleDbCommand temp_command2 = new OleDbCommand("SELECT @@IDENTITY", con);
			// @@IDENTITY returns the last identity generated on this connection, so it must run
			// directly after the CardTable insert and before any other insert on con.
			RecNo = (int)temp_command2.ExecuteScalar();

			/* 良い名刺に拡張情報を登録し、一つのレコードへ */

			//// 住所の存在チェックを行う

			/* CardAllテーブルへのデータ入力成功で、次にAddressTableへの入力を行い、失敗したらトランザクションを戻す*/
			OleDbTransaction temp_transaction = null;
			try
			{
				// The address and visit inserts are tried up to four times. Each retry rolls back
				// the previous attempt and waits 5 seconds first. After the fourth failure the
				// error is logged, the card row deleted and SkipException is thrown.
				temp_transaction = con.BeginTransaction(IsolationLevel.ReadCommitted);

				//住所1
				if (CheckAddress(cardAll.Card.address1))
				{
					// All address columns go through z except PageNo, which is fixed at 1 here and
					// at 2 for the second address, and AddressOrder.
					OleDbCommand temp_address_command1 = new OleDbCommand(
					"INSERT INTO  " +
						"AddressTable(" +
						"RecNo, " +
						"PageNo, " +
						"Place, " +
						"Zip, " +
						"Country, " +
						"Address_1, " +
						"Address_2, " +
						"Address_3, " +
						"Address_4, " +
						"AddressOrder, " +
						"Tel1, " +
						"Tel2, " +
						"Tel3, " +
						"Tel4, " +
						"Fax, " +
						"Email, " +
						"Url, " +
						"Skype)" +
						"VALUES " +
	  "          (" +
						RecNo + ",1, " +
						z(cardAll.Card.address1.place) + ", " +
						z(cardAll.Card.address1.zip) + ", " +
						z(cardAll.Card.address1.country) + ", " +
						z(cardAll.Card.address1.address_1) + ", " +
						z(cardAll.Card.address1.address_2) + ", " +
						z(cardAll.Card.address1.address_3) + ", " +
						z(cardAll.Card.address1.address_4) + ", " +
						cardAll.Card.nameorder + ", " +
						z(cardAll.Card.address1.tel1) + ", " +
						z(cardAll.Card.address1.tel2) + ", " +
						z(cardAll.Card.address1.tel3) + ", " +
						z(cardAll.Card.address1.tel4) + ", " +
						z(cardAll.Card.address1.fax) + ", " +
						z(cardAll.Card.address1.email) + ", " +
						z(cardAll.Card.address1.url) + ", " +
						z(cardAll.Card.address1.skype) +
						")", con);

					// OleDb refuses to run a command on a connection with a pending transaction
					// unless the command carries that transaction, so this assignment must come
					// before each ExecuteNonQuery.
					temp_address_command1.Transaction = temp_transaction;
					temp_address_command1.ExecuteNonQuery();
				}

				//住所2
				if (CheckAddress(cardAll.Card.address2))
				{
					OleDbCommand temp_address_command2 = new OleDbCommand(
					"INSERT INTO  " +
						"AddressTable(" +
						"RecNo, " +
						"PageNo, " +
						"Place, " +
						"Zip, " +
						"Country, " +
						"Address_1, " +
						"Address_2, " +
						"Address_3, " +
						"Address_4, " +
						"AddressOrder, " +
						"Tel1, " +
						"Tel2, " +
						"Tel3, " +
						"Tel4, " +
						"Fax, " +
						"Email, " +
						"Url, " +
						"Skype)" +
						"VALUES " +
	  "          (" +
						RecNo + ",2, " +
						z(cardAll.Card.address2.place) + ", " +
						z(cardAll.Card.address2.zip) + ", " +
						z(cardAll.Card.address2.country) + ", " +
						z(cardAll.Card.address2.address_1) + ", " +
						z(cardAll.Card.address2.address_2) + ", " +
						z(cardAll.Card.address2.address_3) + ", " +
						z(cardAll.Card.address2.address_4) + ", " +
						cardAll.Card.address2.addressorder + ", " +
						z(cardAll.Card.address2.tel1) + ", " +
						z(cardAll.Card.address2.tel2) + ", " +
						z(cardAll.Card.address2.tel3) + ", " +
						z(cardAll.Card.address2.tel4) + ", " +
						z(cardAll.Card.address2.fax) + ", " +
						z(cardAll.Card.address2.email) + ", " +
						z(cardAll.Card.address2.url) + ", " +
						z(cardAll.Card.address2.skype) +
						")", con);

					temp_address_command2.Transaction = temp_transaction;
					temp_address_command2.ExecuteNonQuery();
				}

				/* VisitTable */
				OleDbCommand temp_visit_command = new OleDbCommand(
				"INSERT INTO  " +
					"VisitTable(" +
					"RecNo, " +
					"[Date], " +
					"Place, " +
					"Subject, " +
					"Remark, " +
					"[Memo]" +
					") VALUES " +
  "          (" +
					RecNo + "," +
					z(cardAll.CardExt.visitdate) + ", " +
					z(cardAll.CardExt.visitplace) + ", " +
					z(cardAll.CardExt.visitsubject) + ", " +
					z(cardAll.CardExt.visitremark) + ", " +
					z(cardAll.CardExt.visitmemo) +
					")", con);
				// A VisitTable row is inserted even when every visit field is empty, because
				// GetCardAll reads cards through an INNER JOIN on VisitTable and would not find a
				// card without one.
				temp_visit_command.Transaction = temp_transaction;
				temp_visit_command.ExecuteNonQuery();

				// After a successful Commit the catch blocks are skipped, and the method goes on
				// to the flag inserts with no transaction open.
				temp_transaction.Commit();
				temp_transaction.Dispose();
			}
			catch (Exception e1)
			{
				try
				{
					// Rollback removes the rows the failed attempt had already inserted, so each
					// retry starts with no address or visit rows for RecNo. Thread.Sleep blocks
					// the calling thread, so a card that fails every attempt holds its caller for
					// about 15 seconds of waiting in total.
					temp_transaction.Rollback();
					System.Threading.Thread.Sleep(5000);
					temp_transaction = con.BeginTransaction(IsolationLevel.ReadCommitted);

					//住所1
					if (CheckAddress(cardAll.Card.address1))
					{
						// The retry repeats the first attempt's statements unchanged. An edit to
						// the SQL of one attempt has to be made in all four copies to keep them in
						// step.
						OleDbCommand temp_address_command1 = new OleDbCommand(
						"INSERT INTO  " +
							"AddressTable(" +
							"RecNo, " +
							"PageNo, " +
							"Place, " +
							"Zip, " +
							"Country, " +
							"Address_1, " +
							"Address_2, " +
							"Address_3, " +
							"Address_4, " +
							"AddressOrder, " +
							"Tel1, " +
							"Tel2, " +
							"Tel3, " +
							"Tel4, " +
							"Fax, " +
							"Email, " +
							"Url, " +
							"Skype)" +
							"VALUES " +
		  "          (" +
							RecNo + ",1, " +
							z(cardAll.Card.address1.place) + ", " +
							 z(cardAll.Card.address1.zip) + ", " +
							z(cardAll.Card.address1.country) + ", " +
							z(cardAll.Card.address1.address_1) + ", " +
							z(cardAll.Card.address1.address_2) + ", " +
							z(cardAll.Card.address1.address_3) + ", " +
							z(cardAll.Card.address1.address_4) + ", " +
							cardAll.Card.nameorder + ", " +
							z(cardAll.Card.address1.tel1) + ", " +
							z(cardAll.Card.address1.tel2) + ", " +
							z(cardAll.Card.address1.tel3) + ", " +
							z(cardAll.Card.address1.tel4) + ", " +
							z(cardAll.Card.address1.fax) + ", " +
							z(cardAll.Card.address1.email) + ", " +
							z(cardAll.Card.address1.url) + ", " +
							z(cardAll.Card.address1.skype) +
							")", con);

						temp_address_command1.Transaction = temp_transaction;
						temp_address_command1.ExecuteNonQuery();
					}

					//住所2
					if (CheckAddress(cardAll.Card.address2))
					{
						OleDbCommand temp_address_command2 = new OleDbCommand(
						"INSERT INTO  " +
							"AddressTable(" +
							"RecNo, " +
							"PageNo, " +
							"Place, " +
							"Zip, " +
							"Country, " +
							"Address_1, " +
							"Address_2, " +
							"Address_3, " +
							"Address_4, " +
							"AddressOrder, " +
							"Tel1, " +
							"Tel2, " +
							"Tel3, " +
							"Tel4, " +
							"Fax, " +
							"Email, " +
							"Url, " +
							"Skype)" +
							"VALUES " +
		  "          (" +
							RecNo + ",2, " +
							z(cardAll.Card.address2.place) + ", " +
							z(cardAll.Card.address2.zip) + ", " +
							z(cardAll.Card.address2.country) + ", " +
							z(cardAll.Card.address2.address_1) + ", " +
							z(cardAll.Card.address2.address_2) + ", " +
							z(cardAll.Card.address2.address_3) + ", " +
							z(cardAll.Card.address2.address_4) + ", " +
							cardAll.Card.address2.addressorder + ", " +
							z(cardAll.Card.address2.tel1) + ", " +
							z(cardAll.Card.address2.tel2) + ", " +
							z(cardAll.Card.address2.tel3) + ", " +
							z(cardAll.Card.address2.tel4) + ", " +
							z(cardAll.Card.address2.fax) + ", " +
							z(cardAll.Card.address2.email) + ", " +
							z(cardAll.Card.address2.url) + ", " +
							z(cardAll.Card.address2.skype) +
							")", con);

						temp_address_command2.Transaction = temp_transaction;
						temp_address_command2.ExecuteNonQuery();
					}

					/* VisitTable */
					OleDbCommand temp_visit_command = new OleDbCommand(
					"INSERT INTO  " +
						"VisitTable(" +
						"RecNo, " +
						"[Date], " +
						"Place, " +
						"Subject, " +
						"Remark, " +
						"[Memo]" +
						") VALUES " +
	  "          (" +
						RecNo + "," +
						z(cardAll.CardExt.visitdate) + ", " +
						z(cardAll.CardExt.visitplace) + ", " +
						z(cardAll.CardExt.visitsubject) + ", " +
						z(cardAll.CardExt.visitremark) + ", " +
						z(cardAll.CardExt.visitmemo) +
						")", con);
					temp_visit_command.Transaction = temp_transaction;
					temp_visit_command.ExecuteNonQuery();

					temp_transaction.Commit();
					temp_transaction.Dispose();
				}
				catch (Exception e2)
				{
					try
					{
						// 処理操作を戻す
						temp_transaction.Rollback();

						//////変更（5秒待つ）////
						System.Threading.Thread.Sleep(5000);
						// Third attempt, identical to the first two.
						temp_transaction = con.BeginTransaction(IsolationLevel.ReadCommitted);

						//住所1
						if (CheckAddress(cardAll.Card.address1))
						{
							OleDbCommand temp_address_command1 = new OleDbCommand(
							"INSERT INTO  " +
								"AddressTable(" +
								"RecNo, " +
								"PageNo, " +
								"Place, " +
								"Zip, " +
								"Country, " +
								"Address_1, " +
								"Address_2, " +
								"Address_3, " +
								"Address_4, " +
								"AddressOrder, " +
								"Tel1, " +
								"Tel2, " +
								"Tel3, " +
								"Tel4, " +
								"Fax, " +
								"Email, " +
								"Url, " +
								"Skype) "+
								"VALUES " +
			  "          (" +
								RecNo + ",1, " +
								z(cardAll.Card.address1.place) + ", " +
								z(cardAll.Card.address1.zip) + ", " +
								z(cardAll.Card.address1.country) + ", " +
								z(cardAll.Card.address1.address_1) + ", " +
								z(cardAll.Card.address1.address_2) + ", " +
								z(cardAll.Card.address1.address_3) + ", " +
								z(cardAll.Card.address1.address_4) + ", " +
								cardAll.Card.nameorder + ", " +
								z(cardAll.Card.address1.tel1) + ", " +
								z(cardAll.Card.address1.tel2) + ", " +
								z(cardAll.Card.address1.tel3) + ", " +
								z(cardAll.Card.address1.tel4) + ", " +
								z(cardAll.Card.address1.fax) + ", " +
								z(cardAll.Card.address1.email) + ", " +
								z(cardAll.Card.address1.url) + ", " +
								z(cardAll.Card.address1.skype) +
								")", con);

							temp_address_command1.Transaction = temp_transaction;
							temp_address_command1.ExecuteNonQuery();
						}

						//住所2
						if (CheckAddress(cardAll.Card.address2))
						{
							OleDbCommand temp_address_command2 = new OleDbCommand(
							"INSERT INTO  " +
								"AddressTable(" +
								"RecNo, " +
								"PageNo, " +
								"Place, " +
								"Zip, " +
								"Country, " +
								"Address_1, " +
								"Address_2, " +
								"Address_3, " +
								"Address_4, " +
								"AddressOrder, " +
								"Tel1, " +
								"Tel2, " +
								"Tel3, " +
								"Tel4, " +
								"Fax, " +
								"Email, " +
								"Url, " +
								"Skype)" +
								"VALUES " +
			  "          (" +
								RecNo + ",2, " +
								z(cardAll.Card.address2.place) + ", " +
								z(cardAll.Card.address2.zip) + ", " +
								z(cardAll.Card.address2.country) + ", " +
								z(cardAll.Card.address2.address_1) + ", " +
								z(cardAll.Card.address2.address_2) + ", " +
								z(cardAll.Card.address2.address_3) + ", " +
								z(cardAll.Card.address2.address_4) + ", " +
								cardAll.Card.address2.addressorder + ", " +
								z(cardAll.Card.address2.tel1) + ", " +
								z(cardAll.Card.address2.tel2) + ", " +
								z(cardAll.Card.address2.tel3) + ", " +
								z(cardAll.Card.address2.tel4) + ", " +
								z(cardAll.Card.address2.fax) + ", " +
								z(cardAll.Card.address2.email) + ", " +
								z(cardAll.Card.address2.url) + ", " +
								z(cardAll.Card.address2.skype) +
								")", con);

							temp_address_command2.Transaction = temp_transaction;
							temp_address_command2.ExecuteNonQuery();
						}

						/* VisitTable */
						OleDbCommand temp_visit_command = new OleDbCommand(
						"INSERT INTO  " +
							"VisitTable(" +
							"RecNo, " +
							"[Date], " +
							"Place, " +
							"Subject, " +
							"Remark, " +
							"[Memo]" +
							") VALUES " +
		  "          (" +
							RecNo + "," +
							z(cardAll.CardExt.visitdate) + ", " +
							z(cardAll.CardExt.visitplace) + ", " +
							z(cardAll.CardExt.visitsubject) + ", " +
							z(cardAll.CardExt.visitremark) + ", " +
							z(cardAll.CardExt.visitmemo) +
							")", con);
						temp_visit_command.Transaction = temp_transaction;
						temp_visit_command.ExecuteNonQuery();

						temp_transaction.Commit();
						temp_transaction.Dispose();
					}
					catch (Exception e3)
					{
						try
						{
							// 処理操作を戻す
							temp_transaction.Rollback();

							//////変更（5秒待つ）////
							System.Threading.Thread.Sleep(5000);
							// Fourth and last attempt; a failure here is handled by the innermost
							// catch.
							temp_transaction = con.BeginTransaction(IsolationLevel.ReadCommitted);

							//住所1
							if (CheckAddress(cardAll.Card.address1))
							{
								OleDbCommand temp_address_command1 = new OleDbCommand(
								"INSERT INTO  " +
									"AddressTable(" +
									"RecNo, " +
									"PageNo, " +
									"Place, " +
									"Zip, " +
									"Country, " +
									"Address_1, " +
									"Address_2, " +
									"Address_3, " +
									"Address_4, " +
									"AddressOrder, " +
									"Tel1, " +
									"Tel2, " +
									"Tel3, " +
									"Tel4, " +
									"Fax, " +
									"Email, " +
									"Url, " +
									"Skype) " +
									"VALUES " +
				  "          (" +
									RecNo + ",1, " +
									z(cardAll.Card.address1.place) + ", " +
									z(cardAll.Card.address1.zip) + ", " +
									z(cardAll.Card.address1.country) + ", " +
									z(cardAll.Card.address1.address_1) + ", " +
									z(cardAll.Card.address1.address_2) + ", " +
									z(cardAll.Card.address1.address_3) + ", " +
									z(cardAll.Card.address1.address_4) + ", " +
									cardAll.Card.nameorder + ", " +
									z(cardAll.Card.address1.tel1) + ", " +
									z(cardAll.Card.address1.tel2) + ", " +
									z(cardAll.Card.address1.tel3) + ", " +
									z(cardAll.Card.address1.tel4) + ", " +
									z(cardAll.Card.address1.fax) + ", " +
									z(cardAll.Card.address1.email) + ", " +
									z(cardAll.Card.address1.url) + ", " +
									z(cardAll.Card.address1.skype) +
									")", con);

								temp_address_command1.Transaction = temp_transaction;
								temp_address_command1.ExecuteNonQuery();
							}

							//住所2
							if (CheckAddress(cardAll.Card.address2))
							{
								OleDbCommand temp_address_command2 = new OleDbCommand(
								"INSERT INTO  " +
									"AddressTable(" +
									"RecNo, " +
									"PageNo, " +
									"Place, " +
									"Zip, " +
									"Country, " +
									"Address_1, " +
									"Address_2, " +
									"Address_3, " +
									"Address_4, " +
									"AddressOrder, " +
									"Tel1, " +
									"Tel2, " +
									"Tel3, " +
									"Tel4, " +
									"Fax, " +
									"Email, " +
									"Url, " +
									"Skype)" +
									"VALUES " +
				  "          (" +
									RecNo + ",2, " +
									z(cardAll.Card.address2.place) + ", " +
									z(cardAll.Card.address2.zip) + ", " +
									z(cardAll.Card.address2.country) + ", " +
									z(cardAll.Card.address2.address_1) + ", " +
									z(cardAll.Card.address2.address_2) + ", " +
									z(cardAll.Card.address2.address_3) + ", " +
									z(cardAll.Card.address2.address_4) + ", " +
									cardAll.Card.address2.addressorder + ", " +
									z(cardAll.Card.address2.tel1) + ", " +
									z(cardAll.Card.address2.tel2) + ", " +
									z(cardAll.Card.address2.tel3) + ", " +
									z(cardAll.Card.address2.tel4) + ", " +
									z(cardAll.Card.address2.fax) + ", " +
									z(cardAll.Card.address2.email) + ", " +
									z(cardAll.Card.address2.url) + ", " +
									z(cardAll.Card.address2.skype) +
									")", con);

								temp_address_command2.Transaction = temp_transaction;
								temp_address_command2.ExecuteNonQuery();
							}

							/* VisitTable */
							OleDbCommand temp_visit_command = new OleDbCommand(
							"INSERT INTO  " +
								"VisitTable(" +
								"RecNo, " +
								"[Date], " +
								"Place, " +
								"Subject, " +
								"Remark, " +
								"[Memo]" +
								") VALUES " +
			  "          (" +
								RecNo + "," +
								z(cardAll.CardExt.visitdate) + ", " +
								z(cardAll.CardExt.visitplace) + ", " +
								z(cardAll.CardExt.visitsubject) + ", " +
								z(cardAll.CardExt.visitremark) + ", " +
								z(cardAll.CardExt.visitmemo) +
								")", con);
							temp_visit_command.Transaction = temp_transaction;
							temp_visit_command.ExecuteNonQuery();

							temp_transaction.Commit();
							temp_transaction.Dispose();
						}
						catch (Exception e4)
						{
							// Only this last failure is logged; the exceptions of the first three
							// attempts are discarded.
							Log.Save(e4.ToString());
							temp_transaction.Rollback();
							// DeleteCardAll runs outside the rolled-back transaction. It removes
							// the CardTable row inserted earlier together with any address, visit
							// or flag rows for RecNo.
							DeleteCardAll(con, RecNo);
							throw new SkipException();
						}
					}
				}
			}

			/* ExtendFieldCheckTableへのデータ入力成功で、 */
			try
			{
				// Each pass maps loop index i to ExtFieldNo 131 + i and to extmark(i + 1); i = 4,
				// for example, writes extmark5 as ExtFieldNo 135. ExtFieldSubNo is always 0, and
				// LastModified is the local time at which the row is inserted.
				int RecType = 131;
				bool RecTypeValue = false;

				for (int i = 0; i < 10; i++)
				{
					switch (i)
					{
						case 0:
							RecType = 131;
							RecTypeValue = cardAll.CardExt.extmark1;
							break;
						case 1:
							RecType = 132;
							RecTypeValue = cardAll.CardExt.extmark2;
							break;
						case 2:
							RecType = 133;
							RecTypeValue = cardAll.CardExt.extmark3;
							break;
						case 3:
							RecType = 134;
							RecTypeValue = cardAll.CardExt.extmark4;
							break;
						case 4:
							RecType = 135;
							RecTypeValue = cardAll.CardExt.extmark5;
							break;
						case 5:
							RecType = 136;
							RecTypeValue = cardAll.CardExt.extmark6;
							break;
						case 6:
							RecType = 137;
							RecTypeValue = cardAll.CardExt.extmark7;
							break;
						case 7:
							RecType = 138;
							RecTypeValue = cardAll.CardExt.extmark8;
							break;
						case 8:
							RecType = 139;
							RecTypeValue = cardAll.CardExt.extmark9;
							break;
						case 9:
							RecType = 140;
							RecTypeValue = cardAll.CardExt.extmark10;
							break;
						default:
							break;
					}
					// These ten inserts are not in the transaction and are not retried. A failure
					// at mark n deletes the card with marks 1..n-1 again (catch below).
					OleDbCommand temp_ext_command = new OleDbCommand(@"INSERT INTO  ExtendFieldCheckTable(
							RecNo, 
							ExtFieldNo, 
							ExtFieldSubNo, 
							ExtFieldCheck, 
							LastModified)
							VALUES 
          (" +
					RecNo + "," +
					RecType + "," +
					"0" + "," +
					RecTypeValue + "," +
					"#" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "#" +
					")", con);

					temp_ext_command.ExecuteNonQuery();
				}



			}
			/* 失敗したら、処理を戻し */
			catch (Exception e)
			{
				// The exception is not logged on this path, unlike the failed address attempts.
				DeleteCardAll(con, RecNo);
				throw new SkipException();
			}
			// RecNo is returned only after the card, its address and visit rows, and all ten flag
			// rows exist.
			return RecNo;
		}

		/// <summary>
		/// Maps the first character of a reading to the index code stored in HcIndexN and HcIndexC.
		/// Code points 65 to 90 are returned as they are, and 97 to 122 have 32 subtracted, so 'a'
		/// gives 65, the same as 'A'. Code points 12449 to 12534 are looked up in v at offset code
		/// - 12449. Anything else, and null or empty input, gives 0.
		/// </summary>
		public static int GetHcIndex(string str)
		{
			int[] v = { 12450, 12450, 12452, 12452, 12454, 12454, 12456, 12456, 12458, 12458, 12459, 12459, 12461, 12461, 12463, 12463, 12465,
12465, 12467, 12467, 12469, 12469, 12471, 12471, 12473, 12473, 12475, 12475, 12477, 12477, 12479, 12479, 12481, 12481,
12484, 12484, 12484, 12486, 12486, 12488, 12488, 12490, 12491, 12492, 12493, 12494, 12495, 12495, 12495, 12498, 12498,
12498, 12501, 12501, 12501, 12504, 12504, 12504, 12507, 12507, 12507, 12510, 12511, 12512, 12513, 12514, 12516, 12516,
12518, 12518, 12520, 12520, 12521, 12522, 12523, 12524, 12525, 12527, 12527, 12528, 12529, 12530, 12531, 12454, 12459,
12465 };

			if (str == null) return 0;

			if (str.Count() > 0)
			{
				int z = System.Convert.ToInt32(str.First());
				if (65 <= z && z <= 90)
				{
					return z;
				}
				else if (97 <= z && z <= 122)
				{
					return z - 32;
				}
				else if (12449 <= z && z <= 12534)
				{
					// v has 86 entries, exactly one for each code point from 12449 to 12534, so
					// the index always stays in range. For example, 12449 gives v[0] = 12450 and
					// 12534 gives v[85] = 12465.
					return v[z - 12449];
				}
				else
				{
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Writes the front and back images into the folders Fore and Back under image_path. It may
		/// rename or clear imagefname1/2 on cardAll.CardExt and returns that same CardExt. Any
		/// failure is logged and rethrown as SkipException.
		/// </summary>
		public static CardExt RegisterCardImage(OleDbConnection con, CardAll cardAll, string image_path)
		{
			// 画像保存ディレクトリ選択に関するところ
			/* image1の処理*/
			// CardAllの中に、イメージデータが入っている場合 
			try
			{
				// A name that is null or "" both count as no name.
				if (cardAll.CardExt.imagefname1 != "" && cardAll.CardExt.imagefname1 != null)
				{
					// 中身のイメージデータがnullならば、imagefnameを空にしておく
					if (cardAll.cardImage.JpgFore == null)
					{
						// When the image stream is missing, the name is cleared, so the card is
						// stored without that image even though a name was sent.
						cardAll.CardExt.imagefname1 = "";
					}
					else // 中身があれば、ファイル名が重複するかどうか確認し、重複する場合はファイル名を変える(後ろに0を付ける)
					{
						// On a duplicate, one "0" is appended, so "abc" becomes "abc0". The new
						// name is not checked against the database again. The check looks only at
						// stored names in CardTable, not at files on disk.
						if (HasSameImagefname1(con, cardAll.CardExt.imagefname1))
						{
							cardAll.CardExt.imagefname1 = cardAll.CardExt.imagefname1 + "0";
						}
						// ファイル名が重複することがなくなったら、ファイルを作成する。
						string savePath = GetImageFilePath(image_path, "Fore", cardAll.CardExt.imagefname1);
						// Image.FromStream decodes the stream, and Save writes the file at the
						// path checked by GetImageFilePath. The image is disposed right after
						// saving to release its handle.
						Image img = Image.FromStream(cardAll.cardImage.JpgFore);
						img.Save(savePath);
						img.Dispose();
					}
				}
				else
				{
					if (cardAll.cardImage.JpgFore != null)
					{
						// A missing name is generated from the local time as yyyyMMddHHmmssff,
						// which gives 16 digits and so survives the 16-character cut in GetCardAll
						// unchanged. The generated name holds only digits, so it is combined with
						// Path.Combine without the folder check in GetImageFilePath.
						cardAll.CardExt.imagefname1 = DateTime.Now.ToString("yyyyMMddHHmmssff");
						Image img = Image.FromStream(cardAll.cardImage.JpgFore);
						img.Save(Path.Combine(image_path, "Fore", cardAll.CardExt.imagefname1));
						img.Dispose();
					}

				}
				/* image2の処理*/
				if (cardAll.CardExt.imagefname2 != "" && cardAll.CardExt.imagefname2 != null)
				{
					// 中身のイメージデータがnullならば、imagefnameを空にしておく
					if (cardAll.cardImage.JpgBack == null)
					{
						cardAll.CardExt.imagefname2 = "";
					}
					else // 中身があれば、ファイル名が重複するかどうか確認し、重複する場合はファイル名を変える(後ろに0を付ける)
					{
						// The back image follows the same rules as the front, with
						// HasSameImagefname2 and the Back folder.
						if (HasSameImagefname2(con, cardAll.CardExt.imagefname2))
						{
							cardAll.CardExt.imagefname2 = cardAll.CardExt.imagefname2 + "0";
						}
						// ファイル名が重複することがなくなったら、ファイルを作成する。
						string savePath = GetImageFilePath(image_path, "Back", cardAll.CardExt.imagefname2);
						Image img = Image.FromStream(cardAll.cardImage.JpgBack);
						img.Save(savePath);
						img.Dispose();
					}
				}
				else
				{
					if (cardAll.cardImage.JpgBack != null)
					{
						cardAll.CardExt.imagefname2 = DateTime.Now.ToString("yyyyMMddHHmmssff");
						Image img = Image.FromStream(cardAll.cardImage.JpgBack);
						img.Save(Path.Combine(image_path, "Back", cardAll.CardExt.imagefname2));
						img.Dispose();
					}
				}
			}
			catch (Exception e)
			{
				// Any failure is logged and replaced by SkipException, so callers cannot tell
				// which image failed or why. This includes a name rejected by GetImageFilePath, an
				// undecodable stream and a failed write.
				Log.Save("[CardRecordSyncMethod : RegisterCardImage : Exception ]" + e.ToString());
				throw new SkipException();
			}
			return cardAll.CardExt;

		}

		// 画像保存フォルダ内のファイルパスを返す（フォルダ外を指す場合は例外）
		private static string GetImageFilePath(string image_path, string subFolder, string fileName)
		{
			// baseDir ends with a separator, so a sibling folder that shares the prefix, such as
			// Fore2 next to Fore, fails the StartsWith test. GetFullPath resolves ".." first, so a
			// name like ..\x lands outside baseDir and is rejected. A name that resolves to the
			// folder itself, such as .\, has the same length as baseDir and is rejected too. Case
			// is ignored in the comparison.
			string baseDir = Path.GetFullPath(Path.Combine(image_path, subFolder) + Path.DirectorySeparatorChar);
			string fullPath = Path.GetFullPath(Path.Combine(image_path, subFolder, fileName));
			if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || fullPath.Length == baseDir.Length)
			{
				throw new ArgumentException("画像ファイル名が不正です: " + fileName);
			}
			return fullPath;
		}

		/// <summary>
		/// Turns null into "" and returns any other text unchanged, so the drawing code never
		/// receives null.
		/// </summary>
		public static string CheckText(string text)
		{
			if (text == "" || text == null)
			{
				return "";
			}
			else
				return text;
		}
		/// <summary>
		/// Adds the label only when text is present. ("Email:", "x") gives "Email:x", and
		/// ("Email:", null) gives "".
		/// </summary>
		public static string CheckText(string label, string text)
		{
			if (text == "" || text == null)
			{
				return "";
			}
			else
				return label + text;
		}
		/// <summary>
		/// Joins two labelled parts with space between them only when both are present; if one is
		/// missing, only the other's label and text remain. ("T E L. ", "1", "    ", "F A X. ",
		/// null) gives "T E L. 1", and two missing parts give "".
		/// </summary>
		public static string CheckText(string label1, string text1, string space, string label2, string text2)
		{
			Func<string, bool> check = (x => { if (x == "" || x == null) return false; else return true; });

			if (check(text1) == true && check(text2) == true)
				return label1 + text1 + space + label2 + text2;
			else if (check(text1) == true && check(text2) == false)
				return label1 + text1;
			else if (check(text1) == false && check(text2) == true)
				return label2 + text2;
			else
				return "";
		}

		// カード画像生成メソッド
		public static Bitmap CreateCardImage(int width, int height, Card card, int pageNo)
		{
			/* 画像オブジェクトを生成 */
			Bitmap canvas = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			// SetResolution sets the DPI that Graphics uses to turn point sizes into pixels; at
			// 300 dpi a 12 pt font is 12 × 300 / 72 = 50 pixels.
			canvas.SetResolution(300, 300);

			/* キャンバスの作成 */
			Graphics g = Graphics.FromImage(canvas);

			/* 指定した色で四角形を描く */
			SolidBrush backbrush = new SolidBrush(Color.White);
			// A new bitmap starts with every pixel zero, which is black in 24bpp RGB, so the white
			// fill has to come before the black text.
			g.FillRectangle(backbrush, 0, 0, width, height);

			/* 文字列を描画する中央揃えの設定 */
			StringFormat sf1 = new StringFormat();
			sf1.Alignment = StringAlignment.Center;
			StringFormat sf2 = new StringFormat();
			StringFormat sf3 = new StringFormat();
			sf3.Alignment = StringAlignment.Far;

			/* 空白を除き、全角文字を含む場合は文字間に空白を入れる */
			Func<string, string> spaceConvert = (x =>
			{
				//半角空白と全角空白を除去
				string HalfSpaceText = (x ?? "").Replace(" ", "").Replace("　", "");
				//全角文字を含むかどうかをバイト数で判定
				if (Encoding.GetEncoding("Shift_JIS").GetByteCount(HalfSpaceText) != HalfSpaceText.Length)
				{
					// Spaces of both widths are removed first. When the Shift_JIS byte count
					// differs from the character count, meaning some character takes two bytes,
					// two spaces are put between every pair of characters. length_space tracks how
					// far later positions have moved: a three-character name xyz gets inserts at 1
					// and then 4, giving "x  y  z".
					int length = HalfSpaceText.Length;
					int length_space = 0;
					for (int i = 1; i < length; i++)
					{
						HalfSpaceText = HalfSpaceText.Insert(i + length_space, "  ");
						length_space += 2;
					}
				}
				return HalfSpaceText;
			});
			string cname = CheckText(card.cname);
			string title = CheckText("", card.assign, "  ", "", card.title);
			string name = "";
			// nameorder 1 puts fname first and any other value puts lname first, the same order
			// fullname uses when names are stored.
			if (card.nameorder == 1)
			{
				name = CheckText("", spaceConvert(card.fname), "  ", "", spaceConvert(card.lname));
			}
			else
			{
				name = CheckText("", spaceConvert(card.lname), "  ", "", spaceConvert(card.fname));
			}

			/* フォントの設定 */
			float cNameSize = 7;
			float titleNameSize = 14;
			// The font variables do not match their names. cname is drawn with fontN, 12 pt bold,
			// title with fontCN, 7 pt, and name with fontTitle, 14 pt bold.
			float NameSize = 12;
			////会社名が長い場合は会社名のフォントサイズを小さくする
			if (Encoding.GetEncoding("Shift_JIS").GetByteCount(cname) > 172)
			{
				NameSize = 8;
			}
			// If this font family is not installed, GDI+ substitutes a default family, and text
			// widths and line breaks change.
			string fontname = "ＭＳ Ｐゴシック";
			Font fontCN = new System.Drawing.Font(fontname, cNameSize);
			Font fontTitle = new System.Drawing.Font(fontname, titleNameSize, FontStyle.Bold);
			Font fontN = new System.Drawing.Font(fontname, NameSize, FontStyle.Bold);

			/* 描画する領域の指定 */
			float rectX = 20;
			// rectY only enters the address box widths, width + rectY - (rectX + 5), which is
			// width - 55. Those boxes start at x 25, so their right edge sits 30 pixels in from
			// the canvas edge.
			float rectY = -30;
			float rectSheight = 250;
			// Once assign and title together reach 72 Shift_JIS bytes, the 60-pixel title box
			// moves up from y 250 to 230. It then ends at 290 instead of 310 and no longer reaches
			// the name box at y 300.
			if (Encoding.GetEncoding("Shift_JIS").GetByteCount(card.assign + card.title) >= 72)
			{
				rectSheight = 230;
			}
			RectangleF RecCN = new RectangleF(rectX, 20, width - rectX, 200);
			RectangleF RecTitle = new RectangleF(0, rectSheight, width, 60);
			RectangleF RecN = new RectangleF(0, 300, width, 180);

			/* 描画する */
			g.DrawString(cname, fontN,
			Brushes.Black, RecCN, sf2);

			g.DrawString(title, fontCN, Brushes.Black,
			RecTitle, sf1);
			g.DrawString(name, fontTitle, Brushes.Black,
			RecN, sf1);

			//////////URL
			Func<string, bool> check = (x => { if (x == "" || x == null) return false; else return true; });

			float url_rectsheight = 495;
			float url_height = 30;
			// Only the address matching pageNo is drawn. Any other pageNo, or a null address,
			// leaves the lower area blank. num counts the 30-pixel rows already used below y 495.
			if (pageNo == 1 && card.address1 != null)
			{
				int num = 0;

				if (check(card.address1.zip + card.address1.address_1 + card.address1.address_2 + card.address1.address_3 + card.address1.address_4))
				{
					// An address of 70 or more Shift_JIS bytes takes two rows, because its box is
					// 60 pixels tall. A long address ends with num 2, so TEL/FAX starts at 495 + 2
					// × 30 = 555; a short one ends with num 1 and starts TEL/FAX at 525.
					if (Encoding.GetEncoding("Shift_JIS").GetByteCount(card.address1.zip + card.address1.address_1 + card.address1.address_2 + card.address1.address_3 + card.address1.address_4) >= 70)
					{
						num++;
					}
					string zip_address = "";
					// For nameorder 1 the address parts are joined from address_4 down to
					// address_1, otherwise from address_1 up to address_4. The page 2 branch below
					// always uses address_1 to address_4.
					if (card.nameorder == 1)
					{
						zip_address = CheckText("〒", card.address1.zip, " ", "",
						card.address1.address_4 +
						card.address1.address_3 +
						card.address1.address_2 +
						card.address1.address_1);
					}
					else
					{
						zip_address = CheckText("〒", card.address1.zip, " ", "",
						card.address1.address_1 +
						card.address1.address_2 +
						card.address1.address_3 +
						card.address1.address_4);
					}
					RectangleF RecZipAddress = new RectangleF(rectX + 5, url_rectsheight, width + rectY - (rectX + 5), url_height * 2);
					g.DrawString(zip_address, fontCN, Brushes.Black, RecZipAddress, sf3);
					num++;
				}

				// Joining null strings gives "", so this test is false only when both tel1 and fax
				// are missing or empty.
				if (check(card.address1.tel1 + card.address1.fax))
				{
					string tel_fax = CheckText("T E L. ", card.address1.tel1, "    ", "F A X. ", card.address1.fax);
					RectangleF RecTelFax = new RectangleF(rectX + 5, url_rectsheight + url_height * num, width + rectY - (rectX + 5),
					url_height);
					g.DrawString(tel_fax, fontCN, Brushes.Black, RecTelFax, sf3);
					num++;
				}

				if (check(card.address1.email))
				{
					string email = CheckText("Email:", card.address1.email);
					RectangleF RecEmail = new RectangleF(rectX + 5, url_rectsheight + url_height * num,
					width + rectY - (rectX + 5), url_height);
					g.DrawString(email, fontCN, Brushes.Black, RecEmail, sf3);
					num++;
				}

				if (check(card.address1.skype))
				{
					// num can reach 4 only with a two-row address, TEL/FAX and Email all present.
					// In that case the Skype line would start at 495 + 4 × 30 = 615, so it is left
					// out.
					if (num != 4)
					{
						string skype = CheckText("Skype ID:", card.address1.skype);
						RectangleF RecSkype = new RectangleF(rectX + 5, url_rectsheight + url_height * num,
						width + rectY - (rectX + 5), url_height);
						g.DrawString(skype, fontCN, Brushes.Black, RecSkype, sf3);
					}
				}

				//見開きの裏
			}
			else if (pageNo == 2 && card.address2 != null)
			{
				// Same row logic as page 1, using address2 and the fixed address_1 to address_4
				// order.
				int num = 0;

				if (check(card.address2.zip + card.address2.address_1 + card.address2.address_2 + card.address2.address_3 + card.address2.address_4))
				{
					if (Encoding.GetEncoding("Shift_JIS").GetByteCount(card.address2.zip + card.address2.address_1 + card.address2.address_2 + card.address2.address_3 + card.address2.address_4) >= 70)
					{
						num++;
					}
					string zip_address = CheckText("〒", card.address2.zip, " ", "",
						card.address2.address_1 +
						card.address2.address_2 +
						card.address2.address_3 +
						card.address2.address_4);
					RectangleF RecZipAddress = new RectangleF(rectX + 5, url_rectsheight, width + rectY - (rectX + 5), url_height * 2);
					g.DrawString(zip_address, fontCN, Brushes.Black, RecZipAddress, sf3);
					num++;
				}

				if (check(card.address2.tel1 + card.address2.fax))
				{
					string tel_fax = CheckText("T E L. ", card.address2.tel1, "    ", "F A X. ", card.address2.fax);
					RectangleF RecTelFax = new RectangleF(rectX + 5, url_rectsheight + url_height * num, width + rectY - (rectX + 5),
					url_height);
					g.DrawString(tel_fax, fontCN, Brushes.Black, RecTelFax, sf3);
					num++;
				}

				if (check(card.address2.email))
				{
					string email = CheckText("Email:", card.address2.email);
					RectangleF RecEmail = new RectangleF(rectX + 5, url_rectsheight + url_height * num,
					width + rectY - (rectX + 5), url_height);
					g.DrawString(email, fontCN, Brushes.Black, RecEmail, sf3);
					num++;
				}

				if (check(card.address2.skype))
				{
					if (num != 4)
					{
						string skype = CheckText("Skype ID:", card.address2.skype);
						RectangleF RecSkype = new RectangleF(rectX + 5, url_rectsheight + url_height * num,
						width + rectY - (rectX + 5), url_height);
						g.DrawString(skype, fontCN, Brushes.Black, RecSkype, sf3);
					}
				}
			}

			// The Graphics, brush and fonts are released here; canvas is returned still open.
			g.Dispose();
			backbrush.Dispose();
			fontCN.Dispose();
			fontTitle.Dispose();
			fontN.Dispose();
			return canvas;
		}


		/// <summary>
		/// <para>imagefname属性より、パス情報だけを取り出す。</para>
		/// <para>ファイル名を含んだ形式で格納されていた場合も、CardRecordのサイズを一定にするために、パス情報だけを取り出す。</para>
		/// </summary>
		/// <param name="DB_path">imagefname(サーバーから取得したパスイメージ文字列)</param>
		public static string GetImagePath(string DB_path)
		{
			string Dir_Path = "";
			// Splits on both '\\' and the platform separator, then rebuilds every segment except
			// the last, each followed by the platform separator. On Windows, a\b\c.jpg gives a\b\,
			// and text without any separator gives "". A null DB_path throws at Split.
			List<string> temp_string = DB_path.Split('\\', Path.DirectorySeparatorChar).ToList<string>();
			for (int i = 0; i < temp_string.Count - 1; i++)
			{
				if (i != temp_string.Count - 1)
					Dir_Path += temp_string[i] + Path.DirectorySeparatorChar;
			}
			return Dir_Path;
		}

		/// <summary>
		/// Returns null when the per-user settings key does not exist. If the key exists without a
		/// UserDataPath value, a default folder under the user's Documents folder
		/// (SpecialFolder.Personal) is returned instead.
		/// </summary>
		public static string GetRegistryKeyUserDataPath()
		{
			// レジストリから画像保存ディレクトリ取得

			RegistryKey temp_rkey;

			temp_rkey = Registry.CurrentUser.OpenSubKey(@"Software\AlriTor\e.Contact\Settings", false);
			if (temp_rkey == null)
			{
				return null;
			}

			string joined_string = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\mediadrive\やさしく名刺ファイリング PRO User Data\";
			string USER_DATA_PATH = (String)temp_rkey.GetValue("UserDataPath", joined_string);

			temp_rkey.Close();

			return USER_DATA_PATH;
		}

		//////登録処理関連メソッド/////
		/* グループ名から、既にグループ名が登録されているか検索し、あれば番号を、無ければ0を返す */
		public static int SearchGroupName(OleDbConnection con, string groupName)
		{
			int result;
			string temp_result1 = "SELECT            COUNT(GroupNo) AS GroupNum FROM              GroupTable WHERE             (Name = '" +
				groupName.Replace("'", "' + Chr(39) + '") + "')";

			string temp_result2 = "SELECT            GroupNo FROM              GroupTable WHERE             (Name = '" +
				groupName.Replace("'", "' + Chr(39) + '") + "')";

			OleDbCommand temp_command = new OleDbCommand(temp_result1, con);


			/* GroupTableに既にグループ名があるか検索 */
			if ((int)temp_command.ExecuteScalar() == 0)                            /* グループ名が無かったら、0を返す */
			{
				result = 0;
			}
			else
			{                                                                      /* 		あったら番号を返す     	  */
				temp_command = new OleDbCommand(temp_result2, con);
				result = (int)temp_command.ExecuteScalar();

			}

			return result;
		}

		/* グループ番号の生成 */
		public static int CreateNewGroup(OleDbConnection con, string groupName)
		{
			/* グループテーブルに、新規グループを登録し、その番号を返す */
			string result = ("INSERT INTO  GroupTable (" +
				"Name" +
				") VALUES " +
  "          ('" +
				groupName.Replace("'", "' + Chr(39) + '") + "')");

			OleDbCommand temp_command1 = new OleDbCommand(result, con);
			temp_command1.ExecuteNonQuery();

			OleDbCommand temp_command2 = new OleDbCommand("SELECT @@IDENTITY", con);
			return (int)temp_command2.ExecuteScalar();
		}

		////////更新処理関連メソッド//////
		public static void UpdateCardAll(OleDbConnection con, CardAll cardAll, int RecNo)
		{
			/***表記変更***/
			if (cardAll.Card.language != 1)
			{
				cardAll.Card.nameorder = 0;
			}
			else
			{
				cardAll.Card.nameorder = 1;
			}
			/***表記変更***/

			Boolean temp_modify = (cardAll.CardExt.modifydatetime == null || cardAll.CardExt.modifydatetime == "") ? false : true;

			/* グループ名からグループ番号を検索、無いならば新規登録 */
			if (cardAll.Card.group == "" || cardAll.Card.group == null)
			{
				cardAll.Card.group = "グループ未設定";
			}
			int GroupNo = SearchGroupName(con, cardAll.Card.group);
			if (GroupNo == 0)
			{
				GroupNo = CreateNewGroup(con, cardAll.Card.group);
			}
			/* TheMeishi5でのカードレコード登録 */

			/* 漢字氏名と漢字読み氏名を合成 */
			Func<string, string> z = (x => { if (x == "" || x == null) { return "NULL"; } else { return "'" + x.Replace("'", "' + Chr(39) + '") + "'"; } });

			Func<string, string, int, string> fullname = (fname, lname, order) =>
			{
				if (fname == "NULL" || fname == null)
				{
					if (lname == "NULL" || lname == null)
						return "";
				}

				if (fname == "NULL" || fname == null) fname = "";
				else if (lname == "NULL" || lname == null) lname = "";

				string r = "";
				if (order == 1) r = fname + lname;
				else r = lname + fname;

				if (r.Length > 50) r = r.Substring(0, 49);

				return r;
			};
			Func<int, int> p = (x => { if (x == 0) return 2; else return x; });


			// In the conditional part, OfficialDate takes CardExt.createdatetime and CreateDate
			// takes modifydatetime. GetCardAll filled those fields from OfficialDate and
			// CreateDate respectively, so each value goes back to the column it came from.
			OleDbCommand temp_command = new OleDbCommand(

			"UPDATE          CardTable SET" +
			"            Name = " + z(fullname(cardAll.Card.fname, cardAll.Card.lname, cardAll.Card.nameorder)) + ", " +
			"NameR = " + z(fullname(cardAll.Card.fnamer, cardAll.Card.lnamer, cardAll.Card.nameorder)) + ", " +
			"FName = " + z(cardAll.Card.fname) + ", " +
			"LName = " + z(cardAll.Card.lname) + ", " +
			"FNameR = " + z(cardAll.Card.fnamer) + ", " +
			"LNameR = " + z(cardAll.Card.lnamer) + ", " +
			"CName = " + z(cardAll.Card.cname) + ", " +
			"CNameR = " + z(cardAll.Card.cnamer) + ", " +
			"HcIndexN =" + GetHcIndex(fullname(cardAll.Card.fnamer, cardAll.Card.lnamer, cardAll.Card.nameorder)) + ", " +
			"HcIndexC =" + GetHcIndex(cardAll.Card.cnamer) + ", " +
			"NameOrder =" + cardAll.Card.nameorder + ", " +
			"Prefix = " + z(cardAll.Card.prefix) + ", " +
			"Assign = " + z(cardAll.Card.assign) + ", " +
			"Title = " + z(cardAll.Card.title) + ", " +
			"GroupNo =" + GroupNo + ", " +
			"RecLanguage =" + cardAll.Card.language + ", " +
			"Creator = " + z(cardAll.Card.creator) + ", " +
			(temp_modify ? "OfficialDate = #" + DateTime.Parse(cardAll.CardExt.createdatetime).ToString("yyyy/MM/dd HH:mm:ss") + "#, CreateDate = #" + DateTime.Parse(cardAll.CardExt.modifydatetime).ToString("yyyy/MM/dd HH:mm:ss") + "#, " +
			"Mark1 =" + cardAll.CardExt.mark1 + ", " +
			"Mark2 =" + cardAll.CardExt.mark2 + ", " +
			"Mark3 =" + cardAll.CardExt.mark3 + ", " +
			"Mark4 =" + cardAll.CardExt.mark4 + ", " +
			"Mark5 =" + cardAll.CardExt.mark5 + ", " +
			"Mark6 =" + cardAll.CardExt.mark6 + ", " +
			"Mark7 =" + cardAll.CardExt.mark7 + ", " +
			"Mark8 =" + cardAll.CardExt.mark8 + ", " +
			"Rank = " + p(cardAll.CardExt.rank) + ", " +
			"ImageType = " + cardAll.CardExt.imagetype + ", " +
			"RecSide = " + cardAll.CardExt.recside + ", " : "") +
			"SyncModified = TRUE" +
			"            WHERE             (CardTable.RecNo = " + RecNo + ")", con);
			temp_command.ExecuteNonQuery();

			// それぞれの住所有無確認
			Func<Address, bool> CheckAddress = (x =>
			{
				if (x == null)
					return false;
				else
					if (x.place == null && x.zip == null && x.country == null && x.address_1 == null && x.address_2 == null && x.address_3 == null && x.address_4 == null &&
					x.addressorder == 0 && x.tel1 == null && x.tel2 == null && x.tel3 == null && x.tel4 == null && x.fax == null && x.email == null && x.url == null && x.skype == null)
					return false;
				else
					return true;
			});
			// HasAddress decides UPDATE or INSERT per page, so a card that had only a front
			// address gains a back row the first time address2 arrives.
			if (CheckAddress(cardAll.Card.address1))
			{
				if (HasAddress(con, RecNo, 1))
				{
					OleDbCommand temp_address_command1 = new OleDbCommand(
					"UPDATE          AddressTable SET" +
						"             Zip = " + z(cardAll.Card.address1.zip) + ", " +
						"Place = " + z(cardAll.Card.address1.place) + ", " +
						"Country = " + z(cardAll.Card.address1.country) + ", " +
						"Address_1 = " + z(cardAll.Card.address1.address_1) + ", " +
						"Address_2 = " + z(cardAll.Card.address1.address_2) + ", " +
						"Address_3 = " + z(cardAll.Card.address1.address_3) + ", " +
						"Address_4 = " + z(cardAll.Card.address1.address_4) + ", " +
						"AddressOrder =" + cardAll.Card.nameorder + ", " +
						"Tel1 = " + z(cardAll.Card.address1.tel1) + ", " +
						"Tel2 = " + z(cardAll.Card.address1.tel2) + ", " +
						"Tel3 = " + z(cardAll.Card.address1.tel3) + ", " +
						"Tel4 = " + z(cardAll.Card.address1.tel4) + ", " +
						"Fax =  " + z(cardAll.Card.address1.fax) + ", " +
						"Email = " + z(cardAll.Card.address1.email) + ", " +
						"Url = " + z(cardAll.Card.address1.url) + ", " +
						"Skype = " + z(cardAll.Card.address1.skype) +
						" WHERE           (AddressTable.RecNo = " + RecNo + ") AND (AddressTable.PageNo = 1)", con);
					temp_address_command1.ExecuteNonQuery();
				}
				else
				{
					OleDbCommand temp_address_command1 = new OleDbCommand(
					"INSERT INTO  " +
						"AddressTable(" +
						"RecNo, " +
						"PageNo, " +
						"Place, " +
						"Zip, " +
						"Country, " +
						"Address_1, " +
						"Address_2, " +
						"Address_3, " +
						"Address_4, " +
						"AddressOrder, " +
						"Tel1, " +
						"Tel2, " +
						"Tel3, " +
						"Tel4, " +
						"Fax, " +
						"Email, " +
						"Url, " +
						"Skype)" +
						"VALUES " +
	  "          (" +
						RecNo + ",1, " +
						z(cardAll.Card.address1.place) + ", " +
						z(cardAll.Card.address1.zip) + ", " +
						z(cardAll.Card.address1.country) + ", " +
						z(cardAll.Card.address1.address_1) + ", " +
						z(cardAll.Card.address1.address_2) + ", " +
						z(cardAll.Card.address1.address_3) + ", " +
						z(cardAll.Card.address1.address_4) + ", " +
						cardAll.Card.nameorder + ", " +
						z(cardAll.Card.address1.tel1) + ", " +
						z(cardAll.Card.address1.tel2) + ", " +
						z(cardAll.Card.address1.tel3) + ", " +
						z(cardAll.Card.address1.tel4) + ", " +
						z(cardAll.Card.address1.fax) + ", " +
						z(cardAll.Card.address1.email) + ", " +
						z(cardAll.Card.address1.url) + ", " +
						z(cardAll.Card.address1.skype) +
						")", con);
					temp_address_command1.ExecuteNonQuery();
				}
			}

			// 住所が取得出来たなら
			if (CheckAddress(cardAll.Card.address2))
			{
				if (HasAddress(con, RecNo, 2))
				{
					OleDbCommand temp_address_command2 = new OleDbCommand(
					"UPDATE          AddressTable SET" +
						"             Zip = " + z(cardAll.Card.address2.zip) + ", " +
						"Place = " + z(cardAll.Card.address2.place) + ", " +
						"Country = " + z(cardAll.Card.address2.country) + ", " +
						"Address_1 = " + z(cardAll.Card.address2.address_1) + ", " +
						"Address_2 = " + z(cardAll.Card.address2.address_2) + ", " +
						"Address_3 = " + z(cardAll.Card.address2.address_3) + ", " +
						"Address_4 = " + z(cardAll.Card.address2.address_4) + ", " +
						"AddressOrder =" + cardAll.Card.address2.addressorder + ", " +
						"Tel1 = " + z(cardAll.Card.address2.tel1) + ", " +
						"Tel2 = " + z(cardAll.Card.address2.tel2) + ", " +
						"Tel3 = " + z(cardAll.Card.address2.tel3) + ", " +
						"Tel4 = " + z(cardAll.Card.address2.tel4) + ", " +
						"Fax =  " + z(cardAll.Card.address2.fax) + ", " +
						"Email = " + z(cardAll.Card.address2.email) + ", " +
						"Url = " + z(cardAll.Card.address2.url) + ", " +
						"Skype = " + z(cardAll.Card.address2.skype) +
						" WHERE           (AddressTable.RecNo = " + RecNo + ") AND (AddressTable.PageNo = 2)", con);
					temp_address_command2.ExecuteNonQuery();
				}
				else
				{
					OleDbCommand temp_address_command2 = new OleDbCommand(
					"INSERT INTO  " +
						"AddressTable(" +
						"RecNo, " +
						"PageNo, " +
						"Place, " +
						"Zip, " +
						"Country, " +
						"Address_1, " +
						"Address_2, " +
						"Address_3, " +
						"Address_4, " +
						"AddressOrder, " +
						"Tel1, " +
						"Tel2, " +
						"Tel3, " +
						"Tel4, " +
						"Fax, " +
						"Email, " +
						"Url, " +
						"Skype)" +
						"VALUES " +
	  "          (" +
						RecNo + ",2, " +
						z(cardAll.Card.address2.place) + ", " +
						z(cardAll.Card.address2.zip) + ", " +
						z(cardAll.Card.address2.country) + ", " +
						z(cardAll.Card.address2.address_1) + ", " +
						z(cardAll.Card.address2.address_2) + ", " +
						z(cardAll.Card.address2.address_3) + ", " +
						z(cardAll.Card.address2.address_4) + ", " +
						cardAll.Card.address2.addressorder + ", " +
						z(cardAll.Card.address2.tel1) + ", " +
						z(cardAll.Card.address2.tel2) + ", " +
						z(cardAll.Card.address2.tel3) + ", " +
						z(cardAll.Card.address2.tel4) + ", " +
						z(cardAll.Card.address2.fax) + ", " +
						z(cardAll.Card.address2.email) + ", " +
						z(cardAll.Card.address2.url) + ", " +
						z(cardAll.Card.address2.skype) +
						")", con);
					temp_address_command2.ExecuteNonQuery();
				}
			}

			/* VisitTable */
			if (temp_modify == true)
			{
				OleDbCommand temp_visit_command = new OleDbCommand(
				"UPDATE          VisitTable SET" +
					"             [Date] = " + z(cardAll.CardExt.visitdate) + ", " +
					"Place = " + z(cardAll.CardExt.visitplace) + ", " +
					"Subject = " + z(cardAll.CardExt.visitsubject) + ", " +
					"Remark = " + z(cardAll.CardExt.visitremark) + ", " +
					"[Memo] = " + z(cardAll.CardExt.visitmemo) +
					" WHERE           (VisitTable.RecNo = " + RecNo + ")", con);
				temp_visit_command.ExecuteNonQuery();


				/* ExtendFieldCheckTableの書き換え */
				if (HasExtendFieldCheck(con, RecNo))
				{
					int RecType = 131;
					bool RecTypeValue = false;

					// Same mapping as in RegisterCardAll: index i becomes ExtFieldNo 131 + i and
					// reads extmark(i + 1), and LastModified gets the current local time.
					for (int i = 0; i < 10; i++)
					{
						switch (i)
						{
							case 0:
								RecType = 131;
								RecTypeValue = cardAll.CardExt.extmark1;
								break;
							case 1:
								RecType = 132;
								RecTypeValue = cardAll.CardExt.extmark2;
								break;
							case 2:
								RecType = 133;
								RecTypeValue = cardAll.CardExt.extmark3;
								break;
							case 3:
								RecType = 134;
								RecTypeValue = cardAll.CardExt.extmark4;
								break;
							case 4:
								RecType = 135;
								RecTypeValue = cardAll.CardExt.extmark5;
								break;
							case 5:
								RecType = 136;
								RecTypeValue = cardAll.CardExt.extmark6;
								break;
							case 6:
								RecType = 137;
								RecTypeValue = cardAll.CardExt.extmark7;
								break;
							case 7:
								RecType = 138;
								RecTypeValue = cardAll.CardExt.extmark8;
								break;
							case 8:
								RecType = 139;
								RecTypeValue = cardAll.CardExt.extmark9;
								break;
							case 9:
								RecType = 140;
								RecTypeValue = cardAll.CardExt.extmark10;
								break;
							default:
								break;
						}
						OleDbCommand temp_ext_command = new OleDbCommand(
							"UPDATE " +
							"          ExtendFieldCheckTable " +
							"SET                  " +
							"ExtFieldCheck = " + RecTypeValue + ", " +
							"LastModified = #" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "# " +
							"WHERE             (RecNo = " + RecNo + ") AND (ExtFieldNo = " + RecType + ")", con);
						temp_ext_command.ExecuteNonQuery();
					}
				}
				else
				{
					int RecType = 131;
					bool RecTypeValue = false;

					// With no flag rows, all ten are inserted with ExtFieldSubNo 0, matching what
					// RegisterCardAll creates.
					for (int i = 0; i < 10; i++)
					{
						switch (i)
						{
							case 0:
								RecType = 131;
								RecTypeValue = cardAll.CardExt.extmark1;
								break;
							case 1:
								RecType = 132;
								RecTypeValue = cardAll.CardExt.extmark2;
								break;
							case 2:
								RecType = 133;
								RecTypeValue = cardAll.CardExt.extmark3;
								break;
							case 3:
								RecType = 134;
								RecTypeValue = cardAll.CardExt.extmark4;
								break;
							case 4:
								RecType = 135;
								RecTypeValue = cardAll.CardExt.extmark5;
								break;
							case 5:
								RecType = 136;
								RecTypeValue = cardAll.CardExt.extmark6;
								break;
							case 6:
								RecType = 137;
								RecTypeValue = cardAll.CardExt.extmark7;
								break;
							case 7:
								RecType = 138;
								RecTypeValue = cardAll.CardExt.extmark8;
								break;
							case 8:
								RecType = 139;
								RecTypeValue = cardAll.CardExt.extmark9;
								break;
							case 9:
								RecType = 140;
								RecTypeValue = cardAll.CardExt.extmark10;
								break;
							default:
								break;
						}
						OleDbCommand temp_ext_command = new OleDbCommand(
							"INSERT INTO  ExtendFieldCheckTable(RecNo, ExtFieldNo, ExtFieldSubNo, ExtFieldCheck, LastModified)VALUES" +
							"          (" + RecNo + "," + RecType + "," + "0" + "," + RecTypeValue + "," + "#" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "#" + ")", con);
						temp_ext_command.ExecuteNonQuery();
					}

				}
			}
		}

		/// <summary>
		/// Removes the card and every row keyed by its RecNo in four separate statements, CardTable
		/// first. There is no transaction, so a failure stops the remaining deletes. RecordTable
		/// rows of the card are not deleted here.
		/// </summary>
		public static void DeleteCardAll(OleDbConnection con, int RecNo)
		{
			OleDbCommand temp_command = new OleDbCommand("DELETE FROM CardTable WHERE             (CardTable.RecNo = " + RecNo + ")", con);
			temp_command.ExecuteNonQuery();

			temp_command = new OleDbCommand("DELETE FROM AddressTable WHERE            (AddressTable.RecNo = " + RecNo + ")", con);
			temp_command.ExecuteNonQuery();

			temp_command = new OleDbCommand("DELETE FROM VisitTable WHERE             (VisitTable.RecNo = " + RecNo + ")", con);
			temp_command.ExecuteNonQuery();

			temp_command = new OleDbCommand("DELETE FROM ExtendFieldCheckTable WHERE             (RecNo = " + RecNo + ")", con);
			temp_command.ExecuteNonQuery();
		}


		/// <summary>
		/// Marks the card as trashed but keeps the row; GetSyncTable_CardNum no longer counts it
		/// afterwards.
		/// </summary>
		public static void TrueCardTrash(OleDbConnection con, int RecNo)
		{
			OleDbCommand temp_command = new OleDbCommand("UPDATE          CardTable SET                  Trash = True WHERE             (CardTable.RecNo = " + RecNo + ")", con);
			temp_command.ExecuteNonQuery();
		}

		/// <summary>
		/// Sets only the Check flag; UpdateImagefname1 and UpdateImagefname2 set the same flag
		/// along with an image name.
		/// </summary>
		public static void TrueCardCheck(OleDbConnection con, int RecNo)
		{
			OleDbCommand temp_command = new OleDbCommand("UPDATE          CardTable SET                  [Check] = True WHERE             (CardTable.RecNo = " + RecNo + ")", con);
			temp_command.ExecuteNonQuery();
		}


		//////CardRecord関連メソッド//////
		/// <summary>
		/// 同期済みの名刺（SyncTable_Cardに行がある名刺）のカード明細一覧. SyncClient reads the columns by
		/// ordinal: 0 RecNo, 1 ID, 2 SyncID, 3 ModifiedFlag, 4 CorrectStatus, 5 ConflictFlag,
		/// 6 RevisionID, 7 LastSyncDatetime (all of the card's sync row), 8 RemoteUrl (not stored, NULL).
		/// </summary>
		public static OleDbDataReader GetCardRecordIDList(OleDbConnection con)
		{
			// The INNER JOIN drops history rows of cards with no SyncTable_Card row, and a card
			// with several sync rows repeats its history rows once for each. The returned reader
			// keeps con busy until the caller closes it.
			OleDbCommand temp_command = new OleDbCommand(
				"SELECT            RecordTable.RecNo, RecordTable.ID, SyncTable_Card.SyncID, SyncTable_Card.ModifiedFlag, " +
				"SyncTable_Card.CorrectStatus, SyncTable_Card.ConflictFlag, SyncTable_Card.RevisionID, " +
				"SyncTable_Card.LastSyncDatetime, NULL AS RemoteUrl " +
				"FROM              RecordTable INNER JOIN SyncTable_Card ON RecordTable.RecNo = SyncTable_Card.RecNo " +
				"ORDER BY       RecordTable.ID", con);
			return temp_command.ExecuteReader();
		}

		/// <summary>
		/// Returns one of three outcomes, told apart by card_sync_id. It is null when the card has
		/// no SyncTable_Card row, and "0" when no RecordTable row matches both ID and RecNo.
		/// Otherwise the record is filled and card_sync_id comes from
		/// SyncDBConnectionMethod.GetCardSyncId.
		/// </summary>
		public static CardRecord GetCardRecord(OleDbConnection con, int RecNo, int ID)
		{
			CardRecord cardRecord = null;
			string keywordArray = null;
			string temp_result = "SELECT            COUNT(RecNo) AS Num FROM              SyncTable_Card HAVING         (RecNo = " + RecNo + ")";
			OleDbCommand temp_command = new OleDbCommand(temp_result, con);
			int num = (int)temp_command.ExecuteScalar();

			if (num == 0)
				return new CardRecord()
				{
					card_sync_id = null
				};

			OleDbCommand temp_command1 = new OleDbCommand("SELECT            COUNT(ID) AS Num FROM              RecordTable HAVING         (ID = " + ID + ") AND (RecNo = " + RecNo + ")", con);
			int num1 = (int)temp_command1.ExecuteScalar();

			if (num1 == 0)
				return new CardRecord()
				{
					card_sync_id = "0"
				};

			string temp_result1 = "SELECT            ID, RecNo, [Date], [Memo] FROM              RecordTable WHERE              (ID = " + ID + ") AND (RecNo = " + RecNo + ") ORDER BY       [Date]";
			OleDbCommand temp_recordCommand = new OleDbCommand(temp_result1, con);
			OleDbDataReader dataReader = temp_recordCommand.ExecuteReader();
			Func<int, string> getText = (x => { if (!dataReader.IsDBNull(x)) return dataReader.GetString(x); else return null; });
			// ID identifies one history row, so one match is expected. With several matches, the
			// one latest by [Date] wins because of the ORDER BY. record_datetime1 is formatted as
			// yyyy/MM/dd HH:mm:ss.
			while (dataReader.Read())
			{
				cardRecord = new CardRecord()
				{
					record_datetime1 = dataReader.GetDateTime(2).ToString("yyyy/MM/dd HH:mm:ss"),
					record_memo = getText(3)
				};
			}
			dataReader.Close();

			//拡張履歴情報の取得
			OleDbCommand temp_recordExtendCommand = new OleDbCommand("SELECT            Subject, [TimeStamp], KeywordArray FROM              ExtendRecordTable WHERE             (ID = " + ID + ") ", con);
			OleDbDataReader dataReaderExtend = temp_recordExtendCommand.ExecuteReader();
			Func<int, string> getText1 = (x => { if (!dataReaderExtend.IsDBNull(x)) return dataReaderExtend.GetString(x); else return null; });
			// If ExtendRecordTable has no row for ID, subject, record_datetime2 and the keyword
			// stay unset. record_datetime2 uses DateTime.ToString(), which formats with the
			// current culture rather than a fixed pattern.
			while (dataReaderExtend.Read())
			{
				cardRecord.record_subject = getText1(0);
				cardRecord.record_datetime2 = dataReaderExtend.GetDateTime(1).ToString();
				keywordArray = getText1(2);
			}
			dataReaderExtend.Close();
			// A keyword is looked up only when KeywordArray holds text; an empty KeywordArray, as
			// written for records without a keyword, leaves both keyword fields unset.
			if (keywordArray != null && keywordArray != "")
			{
				CardRecord justKeyword = GetKeyword(con, keywordArray);
				cardRecord.record_keyword = justKeyword.record_keyword;
				cardRecord.record_keywordcolor = justKeyword.record_keywordcolor;
			}
			//code,memoの同期に必要
			cardRecord.card_sync_id = SyncDBConnectionMethod.GetCardSyncId(con, RecNo);
			return cardRecord;
		}

		/* キーワード情報の取得 */
		public static CardRecord GetKeyword(OleDbConnection con, string keywordArray)
		{
			CardRecord cardRecord = new CardRecord();
			// keywordArray is read as ':' followed by the hex KeywordNo, as RegisterCardRecord
			// writes it; for example, ":000a" gives KeywordNo 10. Text without ':' makes the index
			// [1] throw, and non-hex digits make Convert.ToInt32 throw. If no KeywordTable row
			// matches, the returned record keeps its default keyword fields.
			int num = System.Convert.ToInt32(keywordArray.Split(':')[1], 16);
			string temp_result = "SELECT            Keyword, Color FROM              KeywordTable WHERE             (KeywordNo = " + num + ") ";
			OleDbCommand temp_command = new OleDbCommand(temp_result, con);
			OleDbDataReader dataReader = temp_command.ExecuteReader();
			Func<int, string> getText = (x => { if (!dataReader.IsDBNull(x)) return dataReader.GetString(x); else return null; });
			while (dataReader.Read())
			{
				cardRecord.record_keyword = getText(0);
				cardRecord.record_keywordcolor = dataReader.GetInt32(1);
			}
			dataReader.Close();
			return cardRecord;
		}

		/* RecordTableに登録し、登録したデータのIDを取得し、返り値に */
		public static int RegisterCardRecord(OleDbConnection con, CardRecord cardRecord, int RecNo)
		{
			//拡張履歴情報
			Func<string, string> z = x => { if (x == "" || x == null) return "''"; else return "'" + x.Replace("'", "' + Chr(39) + '") + "'"; };

			/* RecordTableへの入力 */
			OleDbCommand temp_command1 = new OleDbCommand(
			"INSERT INTO  RecordTable (" +
				"RecNo, " +
				"[Date], " +
				"[Memo]" +
				") VALUES " +
  "          (" +
				RecNo + ", #" +
				DateTime.Parse(cardRecord.record_datetime1).ToString("yyyy/MM/dd HH:mm:ss") + "#, " +
				z(cardRecord.record_memo) + ")", con);
			temp_command1.ExecuteNonQuery();

			/* IDの取得 */
			int ID;
			OleDbCommand temp_command2 = new OleDbCommand("SELECT @@IDENTITY", con);
			ID = (int)temp_command2.ExecuteScalar();

			//キーワード情報
			string keywordArray = null;
			if (cardRecord.record_keyword != null && cardRecord.record_keyword != "")//キーワードがあれば、キーワード操作！　なければ、Nullのまま
			{
				int KeywordNo = 0;
				// キーワードテーブルを検索
				OleDbCommand temp_command4 = new OleDbCommand("SELECT            * FROM              KeywordTable WHERE             (Keyword = " + z(cardRecord.record_keyword) + " AND Color = " + (int)cardRecord.record_keywordcolor + ")", con);
				OleDbDataReader dataReader = temp_command4.ExecuteReader();
				// Column 0 of the SELECT * result is taken as KeywordNo. With several matching
				// rows the last one read wins, and 0 means no match was found.
				while (dataReader.Read())
				{
					KeywordNo = (dataReader.IsDBNull(0)) ? 0 : dataReader.GetInt32(0);
				}
				dataReader.Close();
				// あったら、そのままの番号を使用
				// 無かったら、新規投入
				if (KeywordNo == 0)
				{
					OleDbCommand temp_command3 = new OleDbCommand(
					"INSERT INTO  KeywordTable (" +
						"Keyword, " +
						"Color, " +
						"LastModified" +
						")VALUES" +
	  "          (" +
						z(cardRecord.record_keyword) + ", " +
						(int)cardRecord.record_keywordcolor + ", #" +
						DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
						"#)", con);
					temp_command3.ExecuteNonQuery();
					// Identityを持ってきてKeywordNoを返す
					OleDbCommand temp_command5 = new OleDbCommand("SELECT @@IDENTITY", con);
					KeywordNo = (int)temp_command5.ExecuteScalar();
				}
				// KeywordNo is written as ':' plus lowercase hex padded to four digits, so 10
				// becomes ":000a" and 300 becomes ":012c", which GetKeyword parses back. PadLeft
				// only pads, so numbers above 0xFFFF produce more than four digits.
				keywordArray = ":" + System.Convert.ToString(KeywordNo, 16).PadLeft(4, '0');
				// recordIDとKeywordNoで、RecordKeywordTableに投入 キーワードがあろうが無かろうが、これは登録する
				OleDbCommand temp_command = new OleDbCommand(
				"INSERT INTO  RecordKeywordTable (" +
					"RecordID, " +
					"KeywordNo) VALUES " +
			   "          (" +
					ID + "," +
					KeywordNo + ")", con);
				temp_command.ExecuteNonQuery();

			}

			//拡張履歴情報
			OleDbCommand temp_command6 = new OleDbCommand(
			"INSERT INTO  ExtendRecordTable (" +
				"ID, " +
				"Subject, " +
				"TimeStampText, " +
				"[TimeStamp], " +
				"KeywordArray) VALUES " +
  "          (" +
				ID + ", " +
				z(cardRecord.record_subject) + ", " +
				z(DateTime.Parse(cardRecord.record_datetime2).ToString("yyyy/MM/dd")) + ", #" +
				DateTime.Parse(cardRecord.record_datetime2).ToString("yyyy/MM/dd") + "#, " +
				z(keywordArray) + ")", con);
			// TimeStampText and TimeStamp keep only the date part of record_datetime2. Without a
			// keyword, keywordArray is still null and z stores ''.
			temp_command6.ExecuteNonQuery();

			return ID;
		}

		// RecordKeywordTableに、レコードID(引数のID)があるかを調べる
		public static bool HasKeywordRecord(OleDbConnection con, int ID)
		{
			int temp_num = 0;
			OleDbCommand temp_command = new OleDbCommand("SELECT            COUNT(RecordKeywordID) AS Num FROM              RecordKeywordTable HAVING         (RecordID = " + ID + ")", con);
			temp_num = (int)temp_command.ExecuteScalar();
			if (temp_num > 0)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Rewrites a history entry in place: first the RecordTable date and memo, then the keyword
		/// link, then the ExtendRecordTable row. A keyword is resolved to a KeywordNo exactly as in
		/// RegisterCardRecord. A null or empty keyword deletes the RecordKeywordTable link and
		/// stores KeywordArray as ''. KeywordTable rows that lose their last link remain.
		/// </summary>
		public static void UpdateCardRecord(OleDbConnection con, CardRecord cardRecord, int RecNo, int ID)
		{
			//拡張履歴情報
			Func<string, string> z = x => { if (x == "" || x == null) return "''"; else return "'" + x.Replace("'", "' + Chr(39) + '") + "'"; };

			/* RecordTable修正 */
			OleDbCommand temp_command1 = new OleDbCommand(
			"UPDATE          RecordTable SET" +
				"             [Date] = #" +
				DateTime.Parse(cardRecord.record_datetime1).ToString("yyyy/MM/dd HH:mm:ss") + "#, " +
				"[Memo] =  " + z(cardRecord.record_memo) +
				" WHERE             (RecordTable.ID = " + ID + ") AND (RecordTable.RecNo = " + RecNo + ")", con);
			temp_command1.ExecuteNonQuery();
			//RecordKeywordTable修正
			//拡張履歴情報
			string keywordArray = null;
			if (cardRecord.record_keyword != null && cardRecord.record_keyword != "")//キーワードがあれば、キーワード操作！　なければ、Nullのまま
			{
				int KeywordNo = 0;
				OleDbCommand temp_command4 = new OleDbCommand("SELECT            * FROM              KeywordTable WHERE             (Keyword = " + z(cardRecord.record_keyword) + " AND Color = " + (int)cardRecord.record_keywordcolor + ")", con);
				OleDbDataReader dataReader = temp_command4.ExecuteReader();
				while (dataReader.Read())
				{
					KeywordNo = (dataReader.IsDBNull(0)) ? 0 : dataReader.GetInt32(0);
				}
				dataReader.Close();
				// あったら、そのままの番号を使用
				// 無かったら、新規投入
				if (KeywordNo == 0)
				{
					OleDbCommand temp_command3 = new OleDbCommand(
					"INSERT INTO  KeywordTable (" +
						"Keyword, " +
						"Color, " +
						"LastModified" +
						")VALUES" +
	  "          (" +
						z(cardRecord.record_keyword) + ", " +
						(int)cardRecord.record_keywordcolor + ", #" +
						DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
						"#)", con);
					temp_command3.ExecuteNonQuery();
					// Identityを持ってきてKeywordNoを返す
					OleDbCommand temp_command5 = new OleDbCommand("SELECT @@IDENTITY", con);
					KeywordNo = (int)temp_command5.ExecuteScalar();
				}
				keywordArray = ":" + System.Convert.ToString(KeywordNo, 16).PadLeft(4, '0');
				//RecordKeywordTableにRecordIDがなければ登録し、あれば更新する

				if (!HasKeywordRecord(con, ID))//keywordがなかったら
				{
					OleDbCommand temp_command2 = new OleDbCommand("INSERT INTO  RecordKeywordTable (RecordID, KeywordNo) VALUES          (" + ID + "," + KeywordNo + ")", con);
					temp_command2.ExecuteNonQuery();
				}
				else//keywordがあったら、keywordを更新
				{
					OleDbCommand temp_command2 = new OleDbCommand("Update  RecordKeywordTable SET KeywordNo = " + KeywordNo + " WHERE             (RecordID = " + ID + ")", con);
					temp_command2.ExecuteNonQuery();
				}
			}
			else
			{
				// Removing the link keeps RecordKeywordTable in step with the empty KeywordArray
				// written below.
				OleDbCommand temp_command2 = new OleDbCommand("DELETE FROM RecordKeywordTable WHERE             (RecordKeywordTable.RecordID = " + ID + ")", con);
				temp_command2.ExecuteNonQuery();
			}
			//拡張履歴情報
			OleDbCommand temp_command6 = new OleDbCommand(
			"UPDATE          ExtendRecordTable SET" +
				"                  Subject =" + z(cardRecord.record_subject) + ", " +
				"TimeStampText =" + z(DateTime.Parse(cardRecord.record_datetime2).ToString("yyyy/MM/dd")) + ", " +
				"[TimeStamp] = #" + DateTime.Parse(cardRecord.record_datetime2).ToString("yyyy/MM/dd") + "#, " +
				"KeywordArray =" + z(keywordArray) +
				" WHERE             (ExtendRecordTable.ID = " + ID + ")", con);
			temp_command6.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes the keyword link, the RecordTable row and the ExtendRecordTable row for ID, in
		/// that order and each in its own statement. KeywordTable entries are left in place.
		/// </summary>
		public static void DeleteCardRecord(OleDbConnection con, int RecNo, int ID)
		{
			//キーワードテーブルのレコード削除
			OleDbCommand temp_command1 = new OleDbCommand("DELETE FROM RecordKeywordTable WHERE             (RecordKeywordTable.RecordID = " + ID + ")", con);
			temp_command1.ExecuteNonQuery();

			/* RecordTableからレコードの削除 */
			OleDbCommand temp_command2 = new OleDbCommand("DELETE FROM RecordTable WHERE             (RecordTable.ID = " + ID + ") AND (RecordTable.RecNo = " + RecNo + ")", con);
			temp_command2.ExecuteNonQuery();

			//拡張履歴情報
			OleDbCommand temp_command3 = new OleDbCommand("DELETE FROM ExtendRecordTable WHERE             (ExtendRecordTable.ID = " + ID + ")", con);
			temp_command3.ExecuteNonQuery();

		}
	}
}
