/*
 * Lists the publisher account kinds a Group can hold: FTP or Amazon S3.
 */
namespace MelleVex.Profile
{
    public enum PublisherAccountType
    {
        FTP,
        AmazonS3
    }
}
