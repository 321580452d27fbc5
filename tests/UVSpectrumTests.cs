/*
 * Tests UVSpectrum's fixed layout: ordinate axis first, wavelength second, and three containers.
 * Other tests check that XML Save and Load and Clone reproduce a spectrum built by Sample, and
 * that report descriptions come from resources. The binary axis format of SaveVector and
 * LoadVector is checked too. The private helpers unwrap out parameters, and AssertSameContent
 * holds the shared round-trip checks.
 */
using System;
using System.IO;
using System.Linq;
using DataVectorInterfaces;
using RobsonDefines;
using Xunit;

namespace SpectrumFileFormat.Tests
{
    public class UVSpectrumTests
    {
        /// <summary>
        /// Single throws when the manager holds no T or more than one, so each lookup also checks
        /// there is exactly one.
        /// </summary>
        internal static T Container<T>(UVSpectrum spectrum)
        {
            IParamObjectManager manager;
            ((IParamObjectList)spectrum).GetParamManager(out manager);
            return manager.OfType<T>().Single();
        }

        private static IVectorAxis Axis(UVSpectrum spectrum, DimensionTypes type)
        {
            IVectorAxis axis;
            spectrum.GetAxisByType(type, out axis);
            return axis;
        }

        private static double[] Data(IVectorAxis axis)
        {
            double[] data;
            axis.GetData(out data);
            return data;
        }

        /// <summary>
        /// The wavelength axis has 3 implicit points from 200 to 300, a spacing of (300 - 200) / 2
        /// = 50, which gives 200, 250 and 300. The history time is UTC while the spectrum time is
        /// local.
        /// </summary>
        private static UVSpectrum Sample()
        {
            UVSpectrum spectrum = new UVSpectrum();
            spectrum.Title = "Sample 7";
            spectrum.Time = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Local);
            Axis(spectrum, DimensionTypes.DimensionTypeOrdinate).SetData(new double[] { 1.5, 2.5, 0.5 });
            IVectorAxis wavelength = Axis(spectrum, DimensionTypes.DimensionTypeWavelength);
            wavelength.ImplicitData = true;
            wavelength.First = 200;
            wavelength.Last = 300;
            wavelength.NumElements = 3;
            // The carriage return and line feed check that both characters survive storage, not
            // only a bare newline.
            Container<CommentContainer>(spectrum).Comments = "line one\r\nline two";
            Container<BreadCrumbContainer>(spectrum).CommandList.Add("Scan");
            Container<BreadCrumbContainer>(spectrum).CommandList.Add("Smooth");
            Container<HistoryContainer>(spectrum).AddHistory(new DateTime(2026, 3, 4, 6, 0, 0, DateTimeKind.Utc), "Created", "Acquire");
            return spectrum;
        }

        /// <summary>
        /// Title, time, ordinate data and comments are compared with expected. The wavelength
        /// values, commands and history are checked against Sample's fixed values, so this suits
        /// only spectra built by Sample.
        /// </summary>
        private static void AssertSameContent(UVSpectrum expected, UVSpectrum actual)
        {
            Assert.Equal(expected.Title, actual.Title);
            Assert.Equal(expected.Time, actual.Time);
            Assert.Equal(Data(Axis(expected, DimensionTypes.DimensionTypeOrdinate)), Data(Axis(actual, DimensionTypes.DimensionTypeOrdinate)));
            IVectorAxis wavelength = Axis(actual, DimensionTypes.DimensionTypeWavelength);
            // The axis must still be implicit after the round trip, and its data are computed as
            // 200 + i * 50.
            Assert.True(wavelength.ImplicitData);
            Assert.Equal(new double[] { 200, 250, 300 }, Data(wavelength));
            Assert.Equal(Container<CommentContainer>(expected).Comments, Container<CommentContainer>(actual).Comments);
            Assert.Equal(new[] { "Scan", "Smooth" }, Container<BreadCrumbContainer>(actual).CommandList);
            HistoryItem item = (HistoryItem)Container<HistoryContainer>(actual).Histories.Single();
            Assert.Equal(new DateTime(2026, 3, 4, 6, 0, 0, DateTimeKind.Utc), item.TimeStamp);
            // Assert.Equal on DateTime compares ticks only, so the kind needs its own check.
            Assert.Equal(DateTimeKind.Utc, item.TimeStamp.Kind);
            Assert.Equal("Created", item.Description);
            Assert.Equal("Acquire", item.ItemName);
        }

        [Fact]
        public void NewSpectrumHasOrdinateAndWavelengthAxesAndTheThreeContainers()
        {
            UVSpectrum spectrum = new UVSpectrum();
            IVectorAxis axis;
            spectrum.GetAxisByIndex(0, out axis);
            Assert.Equal(DimensionTypes.DimensionTypeOrdinate, axis.DimensionType);
            spectrum.GetAxisByIndex(1, out axis);
            Assert.Equal(DimensionTypes.DimensionTypeWavelength, axis.DimensionType);
            IParamObjectManager manager;
            ((IParamObjectList)spectrum).GetParamManager(out manager);
            // Sequence equality makes the container order part of the contract, as well as their
            // types.
            Assert.Equal(new[] { typeof(BreadCrumbContainer), typeof(CommentContainer), typeof(HistoryContainer) },
                manager.Cast<object>().Select(o => o.GetType()));
        }

        [Fact]
        public void SaveThenLoadGivesBackTheWholeSpectrum()
        {
            UVSpectrum spectrum = Sample();
            MemoryStream stream = new MemoryStream();
            spectrum.Save(stream);
            stream.Position = 0;
            UVSpectrum loaded = new UVSpectrum();
            loaded.Load(stream);
            AssertSameContent(spectrum, loaded);
        }

        [Fact]
        public void CloneIsEqualAndSharesNoDataOrContainers()
        {
            UVSpectrum spectrum = Sample();
            UVSpectrum clone = (UVSpectrum)spectrum.Clone();
            AssertSameContent(spectrum, clone);
            // Separate arrays show the clone copies the ordinate data instead of sharing it.
            Assert.NotSame(Data(Axis(spectrum, DimensionTypes.DimensionTypeOrdinate)), Data(Axis(clone, DimensionTypes.DimensionTypeOrdinate)));
            // Changing the clone's containers must leave the original's comment and two commands
            // untouched.
            Container<CommentContainer>(clone).Comments = "changed";
            Container<BreadCrumbContainer>(clone).CommandList.Clear();
            Assert.Equal("line one\r\nline two", Container<CommentContainer>(spectrum).Comments);
            Assert.Equal(2, Container<BreadCrumbContainer>(spectrum).CommandList.Count);
        }

        [Fact]
        public void ReportDescriptionsComeFromTheResources()
        {
            UVSpectrum spectrum = new UVSpectrum();
            Assert.Equal("Title", spectrum.GetReportParamName(0));
            // A description can differ from its member name: Title is described as "Sample ID",
            // and index 1's configuration description is "Collect Time".
            Assert.Equal("Sample ID", spectrum.GetReportParamDescription(0));
            Assert.Equal("Collect Time", spectrum.GetReportParamConfigDescription(1));
            CommentContainer comments = new CommentContainer();
            Assert.Equal("Comments", comments.GetReportParamDescription(0));
            Assert.Equal("Comments", comments.GetReportParamConfigDescription(0));
            Assert.Equal("History", new HistoryContainer().FriendlyName);
        }

        /// <summary>
        /// Serialises a single axis with SaveVector and returns the raw bytes for size checks.
        /// </summary>
        private static byte[] Saved(IVectorAxis axis)
        {
            MemoryStream stream = new MemoryStream();
            UVSpectrum.SaveVector(new BinaryWriter(stream), axis);
            return stream.ToArray();
        }

        [Fact]
        public void SaveVectorWritesADataBlockOnlyForExplicitDataAndMinusOneForNone()
        {
            IVectorAxis axis = Axis(Sample(), DimensionTypes.DimensionTypeWavelength);
            int implicitLength = Saved(axis).Length;

            // Turning ImplicitData off with no array attached adds a 4-byte count of -1 at the
            // end, and nothing else.
            axis.ImplicitData = false;
            byte[] missing = Saved(axis);
            Assert.Equal(implicitLength + sizeof(int), missing.Length);
            Assert.Equal(-1, BitConverter.ToInt32(missing, missing.Length - sizeof(int)));
            axis.SetData(new double[] { 1, 2, 3 });
            // Three values add the 4-byte count plus 3 × 8 bytes, so 28 bytes more than the
            // implicit form.
            Assert.Equal(implicitLength + sizeof(int) + 3 * sizeof(double), Saved(axis).Length);

            IVectorAxis target = Axis(new UVSpectrum(), DimensionTypes.DimensionTypeOrdinate);
            // Loading the -1 count gives an explicit axis whose data are null.
            UVSpectrum.LoadVector(new BinaryReader(new MemoryStream(missing)), target);
            Assert.False(target.ImplicitData);
            Assert.Null(Data(target));
        }

        [Fact]
        public void LoadVectorThrowsOnALengthLongerThanTheBytesLeft()
        {
            // A new ordinate axis has no data, so its last 4 bytes are the -1 count. Overwriting
            // them with int.MaxValue claims more values than the bytes left.
            byte[] bytes = Saved(Axis(new UVSpectrum(), DimensionTypes.DimensionTypeOrdinate));
            BitConverter.GetBytes(int.MaxValue).CopyTo(bytes, bytes.Length - sizeof(int));
            IVectorAxis target = Axis(new UVSpectrum(), DimensionTypes.DimensionTypeOrdinate);
            // LoadVector throws here, unlike DigitalSignature.fromStream, which cuts an oversized
            // length down to the bytes left.
            Assert.Throws<EndOfStreamException>(() => UVSpectrum.LoadVector(new BinaryReader(new MemoryStream(bytes)), target));
        }
    }
}
