/*
 * Round-trips an installer list through XmlSerializer, which calls the dictionary's WriteXml and
 * ReadXml.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace UWPHelper.Tests
{
    public class SerializableDictionaryTests
    {
        [Fact]
        public void InstallerList_RoundTripsThroughXmlSerializer()
        {
            // Key 7 sets only apname, which checks that an unset string comes back as null.
            var appList = new SerializableDictionary<Int64, DBAppInfo>
            {
                [3] = new DBAppInfo { apname = "Viewer", installpath = @"C:\Setup\viewer.exe", installoption = "/s", unstregkey = "{VIEWER}", execpath = @"C:\Viewer\viewer.exe", unstcheckmode = 2 },
                [7] = new DBAppInfo { apname = "Player" },
            };
            var serializer = new XmlSerializer(typeof(SerializableDictionary<Int64, DBAppInfo>));
            var writer = new StringWriter();
            serializer.Serialize(writer, appList);

            var read = (SerializableDictionary<Int64, DBAppInfo>)serializer.Deserialize(new StringReader(writer.ToString()));

            // WriteXml writes entries in enumeration order and ReadXml adds them in document
            // order, so keys 3 then 7 are expected.
            Assert.Equal(new Int64[] { 3, 7 }, read.Keys);
            DBAppInfo viewer = read[3];
            // A tuple compares all six fields in one assertion.
            Assert.Equal(("Viewer", @"C:\Setup\viewer.exe", "/s", "{VIEWER}", @"C:\Viewer\viewer.exe", 2),
                         (viewer.apname, viewer.installpath, viewer.installoption, viewer.unstregkey, viewer.execpath, viewer.unstcheckmode));
            Assert.Equal("Player", read[7].apname);
            Assert.Null(read[7].execpath);
        }
    }
}
