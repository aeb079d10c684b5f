/// <summary>
/// Same four fields as FileList, kept as a separate type.
/// </summary>
struct FolderList
{
    public string fileID;
    public string filePath;
    public string folderName;
    public string thumbURL;
}
