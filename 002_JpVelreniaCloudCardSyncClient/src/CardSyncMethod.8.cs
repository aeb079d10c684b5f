namespace Jp.Velrenia.Cloud.CardSyncClient {
    public partial class CardSyncMethod {
    }
}
