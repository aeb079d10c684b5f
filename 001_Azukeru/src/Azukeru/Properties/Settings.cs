/*
 * Adds the application-scoped ServerURL setting, read from configuration through the base indexer
 * with an empty default; application scope leaves it without a setter.
 */
namespace Azukeru.Properties {

    internal sealed partial class Settings {

        /// <summary>
        /// サーバのURL(スキーム、ホスト、ポート。末尾の「/」なし)です。
        /// Azukeru.exe.config で設定すると UriList が選ぶURLの代わりに使われます
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServerURL {
            get {
                return ((string)(this["ServerURL"]));
            }
        }
    }
}
