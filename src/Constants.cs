/*
 * Enumerations shared across the application for tree node kinds, tree images, search modes and
 * database back ends.
 */
using System;
using System.Windows.Forms;

namespace RSSConnect
{
    /// <summary>
    /// Flags lets one node value combine kinds with bitwise OR.
    /// </summary>
    [Flags]
    public enum nodeTypeEnum
    {
        feedNode = 0x01, 
        folderNode=0x02,
        opmlNode = 0x04,
        childNodeToOPML = 0x08
    };
    public enum feedTreeImageEnum
    {
        folder = 0,
        home = 1,
        feed = 2,
        opml = 3
    };
    public enum searchTypeEnum
    {
        anyWords = 0,
        allWords = 1,
        exactPhrase = 2
    };
    public enum DBType
    {
        OLEDB = 0,
        SQLorMSDE = 1
    };
}
