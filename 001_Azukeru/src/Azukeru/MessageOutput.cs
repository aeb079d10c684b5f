/*
 * Turns a result code and a processing phase into one modal message box. Checks run in a fixed
 * order: timeout and connection failure win in every phase, then the unregistered-account case for
 * login, then a per-phase failure text for login, folder list, tag history and folder creation.
 * Only the remaining phases reach the success, invalid-tag and generic transfer-failure texts.
 */
namespace Azukeru
{
    using System.Windows.Forms;

    /// <summary>
    /// 処理結果をメッセージボックスで表示するクラスです
    /// </summary>
    public class MessageOutput
    {
        /// <summary>
        /// 結果コードと処理段階に応じたメッセージを表示します(閉じるまで戻りません)
        /// </summary>
        /// <param name="code">StateList のコード、またはサーバのエラーコード</param>
        /// <param name="phase">処理段階</param>
        public void Message(int code, PhaseList phase)
        {
            string text;
            MessageBoxIcon icon = MessageBoxIcon.Error;

            // Example: code StateList.TIMEOUT with phase FOLDER_LIST shows the timeout text, not
            // the folder-list text, because this test comes first.
            if (code == StateList.TIMEOUT)
            {
                text = "サーバとの通信がタイムアウトしました。";
            }
            else if (code == StateList.CONNECT_FAILED)
            {
                text = "サーバに接続できませんでした。ネットワークの状態を確認してください。";
            }
            else if (phase == PhaseList.LOGIN && code == StateList.NOT_REGISTRATION)
            {
                text = "このアカウントはサービスに登録されていません。";
            }
            else if (phase == PhaseList.LOGIN)
            {
                text = string.Format("ログインに失敗しました。(エラーコード: {0})", code);
            }
            else if (phase == PhaseList.FOLDER_LIST)
            {
                text = string.Format("フォルダ一覧の取得に失敗しました。(エラーコード: {0})", code);
            }
            else if (phase == PhaseList.TAG)
            {
                text = string.Format("タグ履歴の取得に失敗しました。(エラーコード: {0})", code);
            }
            else if (phase == PhaseList.CREATE_FOLDER)
            {
                text = string.Format("フォルダの作成に失敗しました。(エラーコード: {0})", code);
            }
            else if (code == StateList.SUCCESS)
            {
                text = "転送が完了しました。";
                icon = MessageBoxIcon.Information;
            }
            else if (code == StateList.INVALID_TAG)
            {
                text = "タグの入力に誤りがあります。「,」の間が空のタグは指定できません。";
                icon = MessageBoxIcon.Warning;
            }
            else
            {
                text = string.Format("転送に失敗しました。(エラーコード: {0})", code);
            }

            MessageBox.Show(text, "転送", MessageBoxButtons.OK, icon);
        }
    }
}
