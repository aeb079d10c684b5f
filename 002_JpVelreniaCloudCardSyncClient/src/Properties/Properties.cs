// The project's Properties namespace (designer resources and settings), which SyncClient.Structures.cs
// names in a using directive. Nothing in it is used, so it holds no class.
namespace Jp.Velrenia.Cloud.CardSyncClient.Properties
{
}
