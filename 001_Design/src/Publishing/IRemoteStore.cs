namespace Publishing
{
    /// <summary>
    /// Where a published index is kept (a folder, or a folder on an FTP server): the index files are uploaded
    /// to it, listed, downloaded from it and deleted in it by file name.
    /// </summary>
    internal interface IRemoteStore
    {
        /// <summary>
        /// Copies the index files there, except those named in existingSlices; true when all were copied.
        /// </summary>
        bool Upload(string[] existingSlices);

        /// <summary>
        /// Copies the named files from there into the index folder; true when all were copied.
        /// </summary>
        bool Download(string[] files);

        /// <summary>
        /// The files kept there.
        /// </summary>
        string[] GetRemoteIndexDirectoryList();

        /// <summary>
        /// Deletes the named files there; true when all were deleted.
        /// </summary>
        bool Delete(string[] files);
    }
}
