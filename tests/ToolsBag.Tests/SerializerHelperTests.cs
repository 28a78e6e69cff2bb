/*
 * Checks SerializerHelper against fixed JSON strings: deserializing leaves a property at its
 * initializer when the JSON value is null, bad input gives null and appends an error line to the
 * day's log file, and serializing leaves out null members and turns a null object into an empty
 * string.
 */
using System;
using System.IO;
using ToolsBag.Serializa;
using Xunit;

namespace ToolsBag.Tests
{
    public class SerializerHelperTests
    {
        public class Item
        {
            public Int32 Id { get; set; }
            /// <summary>
            /// The first test expects this initializer to survive a JSON null for Name.
            /// </summary>
            public String Name { get; set; } = "unset";
            public String Note { get; set; }
        }

        [Fact]
        public void DeserializeObject_ReadsMembersAndIgnoresJsonNull()
        {
            Item item = SerializerHelper.DeserializeObject<Item>("{\"Id\":7,\"Name\":null,\"Note\":\"hi\"}");

            Assert.Equal(7, item.Id);
            Assert.Equal("unset", item.Name);
            Assert.Equal("hi", item.Note);
        }

        [Fact]
        public void DeserializeObject_BadInputGivesDefaultAndLogsError()
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            // Stores the log's current length so the assertion below only searches text appended
            // by this call; it is 0 when today's file does not exist yet.
            Int32 logLength = File.Exists(logPath) ? File.ReadAllText(logPath).Length : 0;

            Assert.Null(SerializerHelper.DeserializeObject<Item>("001"));
            Assert.Contains("Error Json DeserializeObject str is NULL !", File.ReadAllText(logPath).Substring(logLength));
            Assert.Null(SerializerHelper.DeserializeObject<Item>(""));
            Assert.Null(SerializerHelper.DeserializeObject<Item>("{\"Id\":"));
        }

        [Fact]
        public void SerializerObject_LeavesOutNullMembersAndGivesEmptyForNull()
        {
            Assert.Equal("{\"Id\":3,\"Name\":\"a\"}", SerializerHelper.SerializerObject(new Item { Id = 3, Name = "a" }));
            Assert.Equal("", SerializerHelper.SerializerObject(null));
        }
    }
}
