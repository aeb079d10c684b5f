/// <summary>
/// Value holder for one file entry: ID, path, folder, thumbnail URL.
/// </summary>
struct FileList
{
    public string fileID;
    public string filePath;
    public string folderName;
    public string thumbURL;
}
