/*
 * Parses a small S3 bucket listing and reads values back through path strings instead of walking
 * the tree by hand.
 */
using Xunit;

public class XMLParserTests
{
    private const string BUCKET_LISTING =
        "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
        "<ListBucketResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><Name>assets</Name>" +
        "<Contents><Key>a.txt</Key><LastModified>2026-01-02T03:04:05.000Z</LastModified></Contents>" +
        "<Contents><Key>b/c.txt</Key><LastModified>2026-02-03T04:05:06.000Z</LastModified></Contents>" +
        "</ListBucketResult>";

    [Fact]
    public void ABucketListingIsReadThroughNodePaths()
    {
        XMLNode root = new XMLParser().Parse(BUCKET_LISTING);

        // A path alternates element names and zero-based indexes joined by '>', ending in _text
        // for an element's text, so Contents>1 below is the second entry.
        Assert.Equal("assets", root.GetValue("ListBucketResult>0>Name>0>_text"));
        Assert.Equal(2, root.GetNodeList("ListBucketResult>0>Contents").Count);
        Assert.Equal("b/c.txt", root.GetValue("ListBucketResult>0>Contents>1>Key>0>_text"));
        // GetNode stops at a node, and GetValue then resolves the rest of the path relative to it.
        Assert.Equal("2026-02-03T04:05:06.000Z", root.GetNode("ListBucketResult>0>Contents>1>LastModified>0").GetValue("_text"));
    }
}
