/*
 * Checks that HistoryContainer.AddHistory keeps entries in call order, stores a given item as is
 * and skips null. Also checks that GenericContainer works out SectionLength from SectionData
 * instead of trusting the saved value.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SpectrumFileFormat.Tests
{
    public class ContainerTests
    {
        [Fact]
        public void AddHistoryTakesAllThreeFormsAndIgnoresNull()
        {
            HistoryContainer history = new HistoryContainer();
            DateTime time = new DateTime(2026, 1, 2);
            HistoryItem own = new HistoryItem(time, "own");
            // The null call adds nothing, so four calls leave three entries.
            history.AddHistory(null);
            history.AddHistory(own);
            history.AddHistory(time, "two");
            history.AddHistory(time, "three", "name");

            Assert.Equal(3, history.Histories.Count);
            // Assert.Same shows the passed item is stored itself, not a copy.
            Assert.Same(own, history.Histories[0]);
            HistoryItem two = (HistoryItem)history.Histories[1];
            Assert.Equal(time, two.TimeStamp);
            Assert.Equal("two", two.Description);
            // The two-argument form leaves ItemName as an empty string.
            Assert.Equal("", two.ItemName);
            Assert.Equal("name", ((HistoryItem)history.Histories[2]).ItemName);
        }

        [Fact]
        public void GenericContainerDerivesItsLengthAndKeepsItsDataThroughSaveAndLoad()
        {
            GenericContainer container = new GenericContainer();
            // The parameterless constructor gives SectionID 1 and an empty section.
            Assert.Equal(1, container.SectionID);
            Assert.Equal(0, container.SectionLength);
            container = new GenericContainer(4);
            container.SectionData = new byte[] { 1, 2, 3 };
            container.GroupID = 9;
            Assert.Equal(3, container.SectionLength);

            MemoryStream stream = new MemoryStream();
            container.Save(stream);
            string xml = Encoding.UTF8.GetString(stream.ToArray());
            Assert.Contains("<SectionLength>3<", xml);
            // The stored length is changed to 99, yet the loaded value is 3, because the length
            // always comes from the three data bytes.
            xml = xml.Replace("<SectionLength>3<", "<SectionLength>99<");
            GenericContainer loaded = new GenericContainer();
            loaded.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Equal(4, loaded.SectionID);
            Assert.Equal(9, loaded.GroupID);
            Assert.Equal(new byte[] { 1, 2, 3 }, loaded.SectionData);
            Assert.Equal(3, loaded.SectionLength);
        }
    }
}
