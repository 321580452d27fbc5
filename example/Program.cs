/*
 * Fills a UVSpectrum through its two axes and the param containers it already holds, and writes it
 * to the named file. It then reads the file into a fresh instance, so every printed value has
 * passed through Save and Load. Containers are reached only through the Container<T> helper.
 * Signing reads the saved file's bytes, so it has to run after the save stream is closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using DataVectorInterfaces;
using RobsonDefines;
using SpectrumFileFormat;

namespace Example
{
    /// <summary>
    /// Builds a UV spectrum, saves it to FILE, loads it back and prints what came back, then signs
    /// FILE with a DigitalSignature block and checks the signature.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // The program needs exactly one argument, the file path. Anything else prints the
            // usage line and exits with 1; a normal run returns 0.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- FILE");
                return 1;
            }
            string file = args[0];

            UVSpectrum spectrum = new UVSpectrum();
            spectrum.Title = "Caffeine standard";
            spectrum.Time = new DateTime(2026, 12, 13, 9, 30, 0, DateTimeKind.Local);
            IVectorAxis axis;
            spectrum.GetAxisByType(DimensionTypes.DimensionTypeOrdinate, out axis);
            axis.SetData(new double[] { 0.12, 0.48, 0.91, 0.37, 0.05 });
            spectrum.GetAxisByType(DimensionTypes.DimensionTypeWavelength, out axis);
            // The wavelength axis holds no array. Five points from 250 to 290 give a spacing of
            // (290 - 250) / (5 - 1) = 10, so the values are 250, 260, 270, 280 and 290.
            axis.ImplicitData = true;
            axis.First = 250;
            axis.Last = 290;
            axis.NumElements = 5;
            Container<CommentContainer>(spectrum).Comments = "Diluted 1:10 in water";
            Container<BreadCrumbContainer>(spectrum).CommandList.Add("Acquire");
            Container<HistoryContainer>(spectrum).AddHistory(DateTime.Now, "Baseline corrected");

            // Each using block closes its file, so the later ReadAllBytes calls see the finished
            // file.
            using (FileStream stream = File.Create(file))
                spectrum.Save(stream);
            // A fresh spectrum is loaded so that the printed values come from the file, not from
            // the object built above.
            UVSpectrum loaded = new UVSpectrum();
            using (FileStream stream = File.OpenRead(file))
                loaded.Load(stream);

            Console.WriteLine("Title: " + loaded.Title);
            Console.WriteLine("Time: " + loaded.Time);
            loaded.GetAxisByType(DimensionTypes.DimensionTypeOrdinate, out axis);
            Console.WriteLine("Points: " + axis.NumElements + ", ordinate " + axis.MinValue + " to " + axis.MaxValue);
            loaded.GetAxisByType(DimensionTypes.DimensionTypeWavelength, out axis);
            Console.WriteLine("Wavelength: " + axis.First + " to " + axis.Last + " nm");
            Console.WriteLine("Comment: " + Container<CommentContainer>(loaded).Comments);
            Console.WriteLine("Commands: " + string.Join(", ", Container<BreadCrumbContainer>(loaded).CommandList));
            foreach (HistoryItem item in Container<HistoryContainer>(loaded).Histories)
                Console.WriteLine("History: " + item.TimeStamp + " " + item.Description);
            for (int i = 0; i < 2; i++)
                Console.WriteLine(loaded.GetReportParamName(i) + " is reported as: " + loaded.GetReportParamDescription(i));

            using (RSA rsa = RSA.Create())
            {
                DigitalSignature signature = new DigitalSignature();
                // The signature covers the whole saved file, hashed with SHA-256 and padded with
                // PKCS#1 v1.5. Hashdata receives the signature bytes themselves.
                signature.Hashdata = rsa.SignData(File.ReadAllBytes(file), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                // Passing false exports only the public key, which is all that verification needs.
                signature.KeyXML = rsa.ToXmlString(false);
                MemoryStream block = new MemoryStream();
                signature.toStream(new BinaryWriter(block));
                // Rewinding the stream lets fromStream read the block from its start rather than
                // from its end.
                block.Position = 0;
                DigitalSignature readBack = new DigitalSignature();
                readBack.fromStream(new BinaryReader(block));
                using (RSA verifier = RSA.Create())
                {
                    verifier.FromXmlString(readBack.KeyXML);
                    // Only the read-back public key is used to check the file bytes again. The
                    // result is True unless the file or the block changed after signing.
                    bool holds = verifier.VerifyData(File.ReadAllBytes(file), readBack.Hashdata, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    Console.WriteLine("Signature holds: " + holds);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the first param object of type T. First throws InvalidOperationException when
        /// the spectrum holds none.
        /// </summary>
        private static T Container<T>(UVSpectrum spectrum)
        {
            IParamObjectManager manager;
            ((IParamObjectList)spectrum).GetParamManager(out manager);
            return manager.OfType<T>().First();
        }
    }
}
