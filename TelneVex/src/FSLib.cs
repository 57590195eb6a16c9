namespace TelneVex
{
    /// <summary>
    /// Summary: Enum for the SClientType, defines the packet type used for sending packets to server
    /// </summary>
    public enum SClientType : byte
    {
        /// <summary>
        /// Client and server values overlap (0 to 3), so the same type byte means different things
        /// depending on direction.
        /// </summary>
        SecurityHash = 0,           // Returns the checksums for the file and agent.
        ComputerInformation = 1,     // Returns the computer information
        Token = 2,           // Returns the token
        FileHashes = 3,           // Returns the file hashes + paths
    };


    /// <summary>
    /// Summary: Enum for the SServerType, defines the packet type used for sending packets to client
    /// </summary>
    public enum SServerType : byte
    {
        ChecksumIncorrect = 0,            // ChecksumIncorrect
        ChecksumCorrect = 1,            // ChecksumCorrect
        InformationIncorrect = 2,            // InformationIncorrect
        InformationCorrect = 3,            // InformationCorrect
        TokenIncorrect = 4,            // TokenIncorrect
        Banned = 5,            // Banned
        FilePaths = 6,            // FilePaths
        ModifiedFile = 7,            // Requests the information about a modified file
        FilesCorrect = 8,            // Indicates that no files are modified
    };
}
