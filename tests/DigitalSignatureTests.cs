/*
 * Covers the binary layout of the DigitalSignature block and its change notification. Also covers
 * DigitalSigDetails defaults and time stamping, and shows that DigitalSigHistory hands out copies
 * and survives an XML save and load.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace SpectrumFileFormat.Tests
{
    public class DigitalSignatureTests
    {
        [Fact]
        public void ToStreamThenFromStreamGivesBackHashAndKey()
        {
            DigitalSignature signature = new DigitalSignature();
            signature.Hashdata = new byte[] { 1, 2, 3, 250 };
            // The non-ASCII character checks that the key text survives its byte encoding.
            signature.KeyXML = "<RSAKeyValue>ü</RSAKeyValue>";
            MemoryStream stream = new MemoryStream();
            signature.toStream(new BinaryWriter(stream));
            stream.Position = 0;

            DigitalSignature read = new DigitalSignature();
            read.fromStream(new BinaryReader(stream));
            Assert.Equal(signature.Hashdata, read.Hashdata);
            Assert.Equal(signature.KeyXML, read.KeyXML);
        }

        [Fact]
        public void FromStreamCutsADeclaredLengthToTheBytesLeft()
        {
            // The block is built by hand as a 4-byte unsigned length followed by the Hashdata
            // bytes, then a second length followed by the KeyXML text as UTF-16 little-endian.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(2u);
            writer.Write(new byte[] { 7, 8 });
            // The declared length is 1000, but only 4 bytes follow. fromStream reads just those,
            // and 4 bytes at two per character decode to "AB".
            writer.Write(1000u);
            writer.Write(Encoding.Unicode.GetBytes("AB"));
            stream.Position = 0;

            DigitalSignature read = new DigitalSignature();
            read.fromStream(new BinaryReader(stream));
            Assert.Equal(new byte[] { 7, 8 }, read.Hashdata);
            Assert.Equal("AB", read.KeyXML);
        }

        [Fact]
        public void SettingHashdataRaisesTheChangeEventAndSetsHasChanged()
        {
            DigitalSignature signature = new DigitalSignature();
            string changed = null;
            // The handler keeps the name that EndChange passes on, so the assertion shows which
            // member reported the change.
            signature.ParamChanged += (sender, name) => changed = name;
            signature.Hashdata = new byte[] { 1 };
            Assert.Equal("Hashdata", changed);
            Assert.True(signature.HasChanged);
        }

        [Fact]
        public void SigDetailsDefaultsAndSetTimeNow()
        {
            DigitalSigDetails details = new DigitalSigDetails();
            // A new details object has Version 1000 and empty text, and its sign time sits at the
            // file-time zero point.
            Assert.Equal(1000u, details.Version);
            Assert.Equal("", details.SignersName);
            Assert.Equal("", details.Reason);
            Assert.Equal(DateTime.FromFileTimeUtc(0), details.TimeOfSignUtc);

            DateTime before = DateTime.UtcNow;
            details.SetTimeNow();
            // The stamp must lie between the two UtcNow readings taken around SetTimeNow.
            Assert.InRange(details.TimeOfSignUtc, before, DateTime.UtcNow);
            // TimeOfSignLocal is the UTC stamp converted to local time.
            Assert.Equal(details.TimeOfSignUtc.ToLocalTime(), details.TimeOfSignLocal);
            Assert.True(details.HasChanged);
        }

        [Fact]
        public void SigHistoryHandsOutCopiesAndKeepsItsRecordThroughSaveAndLoad()
        {
            DigitalSigHistory history = new DigitalSigHistory();
            // An empty history has no most recent details and returns null instead of throwing.
            Assert.Null(history.MostRecentDetails);
            DigitalSigDetails first = new DigitalSigDetails();
            first.SignersName = "Ann";
            DigitalSigDetails last = new DigitalSigDetails();
            last.SignersName = "Bob";
            last.SetTimeNow();
            history.AddSignatureDetails(first);
            history.AddSignatureDetails(last);

            // Changing an item taken from RecordOfSignatures leaves the stored one intact, so each
            // read returns copies.
            history.RecordOfSignatures[0].SignersName = "changed";
            Assert.Equal("Ann", history.RecordOfSignatures[0].SignersName);
            // MostRecentDetails is a copy of the last added entry, not the instance passed to
            // AddSignatureDetails.
            Assert.NotSame(last, history.MostRecentDetails);
            Assert.Equal("Bob", history.MostRecentDetails.SignersName);

            MemoryStream stream = new MemoryStream();
            history.Save(stream);
            stream.Position = 0;
            DigitalSigHistory loaded = new DigitalSigHistory();
            loaded.Load(stream);
            // Saving and loading keeps the signers in the order they were added.
            Assert.Equal(new[] { "Ann", "Bob" }, loaded.RecordOfSignatures.ConvertAll(d => d.SignersName));
            Assert.Equal(last.TimeOfSignUtc, loaded.MostRecentDetails.TimeOfSignUtc);
        }
    }
}
