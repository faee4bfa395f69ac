/*
 * Exercises library helpers: the hashed shared key from configuration, the large-address-aware
 * header check, conference dates around holidays, collections with an add event, the closest film
 * room in an organisation tree, machine names and addresses, and delegates for reflected methods.
 * SecurityKeyReader gives each key read a fresh application domain and configuration file, PeFile
 * writes minimal executable images, and Calculator is the target for the delegates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using garvaria;
using Velneto.RISr2.Lib.util;
using Xunit;
using HolidayAction = Velneto.RISr2.Lib.util.ConferenceHelper.HolidayAction;

namespace Velneto.RISr2.Lib.Tests
{
    /// <summary>
    /// Reads AuthSharedKeys.Instance in an application domain of its own, so each test has its
    /// own configuration file and its own instance.
    /// </summary>
    public class SecurityKeyReader : MarshalByRefObject
    {
        /// <summary>
        /// Runs in the new domain, so AuthSharedKeys.Instance there is built from that domain's
        /// configuration; the caller holds a proxy and gets back only the string.
        /// </summary>
        public string Read()
        {
            return AuthSharedKeys.Instance.SecurityKey;
        }

        /// <summary>
        /// The new domain shares this base directory so the assembly loads there. Unloading and
        /// deleting in finally also run when the read throws, and that exception reaches the
        /// caller.
        /// </summary>
        public static string ReadWith(string appSettings)
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("keys", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config
            });
            try
            {
                Type type = typeof(SecurityKeyReader);
                return ((SecurityKeyReader)domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName)).Read();
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }
    }

    public class Calculator
    {
        public int Offset = 10;

        public static decimal Half(decimal value) { return value / 2; }

        /// <summary>
        /// Offset 10 is added to count, so Label with room and 3 gives room13.
        /// </summary>
        public string Label(string name, int count) { return name + (count + Offset); }

        public void Reset() { Offset = 0; }
    }

    public class UtilTests
    {
        [Fact]
        public void AuthSharedKeys_HashesTheConfiguredKeyAndRejectsAnEmptyOne()
        {
            // The key comes back hashed as fixed hexadecimal text, not as configured; an empty
            // value throws.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", SecurityKeyReader.ReadWith("<add key=\"SecurityKey\" value=\"abc\"/>"));

            Exception ex = Assert.Throws<Exception>(() => SecurityKeyReader.ReadWith("<add key=\"SecurityKey\" value=\"\"/>"));
            Assert.Equal("securityKey is empty", ex.Message);
        }

        /// <summary>
        /// 0x3C holds the offset of the PE header, here 0x40; Characteristics sits 18 bytes into
        /// the COFF header that follows the four-byte signature. Without peSignature those
        /// signature bytes stay zero.
        /// </summary>
        private static string PeFile(short characteristics, bool peSignature = true)
        {
            byte[] image = new byte[0x80];
            image[0] = (byte)'M';
            image[1] = (byte)'Z';
            BitConverter.GetBytes(0x40).CopyTo(image, 0x3C);
            if (peSignature)
            {
                image[0x40] = (byte)'P';
                image[0x41] = (byte)'E';
            }
            BitConverter.GetBytes(characteristics).CopyTo(image, 0x40 + 4 + 18);
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, image);
            return file;
        }

        [Fact]
        public void CheckMemory_ReadsTheLargeAddressAwareFlag()
        {
            // 0x0122 has the 0x0020 large-address-aware bit and 0x0102 lacks it; without the PE
            // signature, or for a file with no MZ header, the answer is false rather than an
            // exception.
            Assert.True(CheckMemory.IsLargeAware(PeFile(0x0122)));
            Assert.False(CheckMemory.IsLargeAware(PeFile(0x0102)));
            Assert.False(CheckMemory.IsLargeAware(PeFile(0x0122, false)));

            string text = Path.GetTempFileName();
            File.WriteAllText(text, "not an executable");
            Assert.False(CheckMemory.IsLargeAware(text));
        }

        // Monday (RIS day 2) at 09:00 and Thursday (RIS day 5) at 14:00. 16 December 2026 is a Wednesday.
        private static readonly Dictionary<decimal, DateTime> Conferences = new Dictionary<decimal, DateTime>
        {
            { 2, new DateTime(2000, 1, 1, 9, 0, 0) },
            { 5, new DateTime(2000, 1, 1, 14, 0, 0) }
        };

        [Fact]
        public void Conference_NextAndPreviousDates()
        {
            DateTime wednesday = new DateTime(2026, 12, 16, 11, 0, 0);
            List<DateTime> none = new List<DateTime>();
            // With checking off, no date is moved past the clock. Only the time of day is taken
            // from the schedule: from Wednesday 11:00 comes Thursday 14:00, from Friday Monday 21
            // at 09:00; back from Wednesday gives Monday 14, and from Sunday 13 Thursday 10.
            Assert.Equal(new DateTime(2026, 12, 17, 14, 0, 0), ConferenceHelper.GetNextConferenceDate(wednesday, Conferences, none, HolidayAction.Disallow, false));
            Assert.Equal(new DateTime(2026, 12, 21, 9, 0, 0), ConferenceHelper.GetNextConferenceDate(wednesday.AddDays(2), Conferences, none, HolidayAction.Disallow, false));
            Assert.Equal(new DateTime(2026, 12, 14, 9, 0, 0), ConferenceHelper.GetPrevConferenceDate(wednesday, Conferences, none, HolidayAction.Disallow));
            Assert.Equal(new DateTime(2026, 12, 10, 14, 0, 0), ConferenceHelper.GetPrevConferenceDate(wednesday.AddDays(-3), Conferences, none, HolidayAction.Disallow));
        }

        [Fact]
        public void Conference_HolidayIsSkippedOnlyWhenDisallowed()
        {
            DateTime wednesday = new DateTime(2026, 12, 16, 11, 0, 0);
            List<DateTime> holidays = new List<DateTime> { new DateTime(2026, 12, 17), new DateTime(2026, 12, 14) };
            // Holidays are midnight dates matching the whole day; Disallow skips 17 to Monday 21
            // and, backwards, 14 to Thursday 10, while Warn and Allow keep the holiday.
            Assert.Equal(new DateTime(2026, 12, 21, 9, 0, 0), ConferenceHelper.GetNextConferenceDate(wednesday, Conferences, holidays, HolidayAction.Disallow, false));
            Assert.Equal(new DateTime(2026, 12, 17, 14, 0, 0), ConferenceHelper.GetNextConferenceDate(wednesday, Conferences, holidays, HolidayAction.Warn, false));
            Assert.Equal(new DateTime(2026, 12, 10, 14, 0, 0), ConferenceHelper.GetPrevConferenceDate(wednesday, Conferences, holidays, HolidayAction.Disallow));
            Assert.Equal(new DateTime(2026, 12, 14, 9, 0, 0), ConferenceHelper.GetPrevConferenceDate(wednesday, Conferences, holidays, HolidayAction.Allow));
        }

        [Fact]
        public void Conference_PassedConferenceMovesOnWhenChecked()
        {
            // With checking on, a start ten days back moves to the next conference at or after
            // now, within a week; an empty schedule throws.
            DateTime next = ConferenceHelper.GetNextConferenceDate(DateTime.Now.AddDays(-10), Conferences, new List<DateTime>(), HolidayAction.Allow, true);
            Assert.True(next >= DateTime.Now);
            Assert.True(next < DateTime.Now.AddDays(7));
            Assert.Throws<InvalidOperationException>(() => ConferenceHelper.GetNextConferenceDate(DateTime.Now, new Dictionary<decimal, DateTime>(), new List<DateTime>(), HolidayAction.Allow, false));
        }

        [Fact]
        public void CustomCollections_RaiseAddEventWithTheItem()
        {
            CustomDictionary<string, int> dictionary = new CustomDictionary<string, int>();
            List<string> added = new List<string>();
            // The duplicate key throws without raising the event, so one entry is seen in both the
            // list and Count.
            dictionary.AddEvent += e => added.Add(e.Key + "=" + e.Value);
            dictionary.Add("a", 1);
            Assert.Throws<ArgumentException>(() => dictionary.Add("a", 2));
            Assert.Equal(new[] { "a=1" }, added);
            Assert.Equal(1, dictionary.Count);

            CustomQueue<string> queue = new CustomQueue<string>();
            queue.AddEvent += e => added.Add(e.Value);
            queue.Enqueue("study");
            Assert.Equal(new[] { "a=1", "study" }, added);
            Assert.Equal("study", queue.Dequeue());
            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public void ClosestFilmRoom_WalksUpToAParentsFolder()
        {
            DataSet org = new DataSet("OrganizationStructure");
            DataTable table = org.Tables.Add("ORG_STRUCTURE");
            table.Columns.Add("ORG_STRUCTURE_KEY", typeof(decimal));
            table.Columns.Add("DEFAULT_FOLDER_LOCATION_KEY", typeof(decimal));
            table.Columns.Add("PARENT_ORG_STRUCTURE_KEY", typeof(decimal));
            // Key 1 is the root with folder 500; 2 has no folder under 1; 3 has folder 0 under 2;
            // 4 has no folder or parent.
            table.Rows.Add(1m, 500m, DBNull.Value);
            table.Rows.Add(2m, DBNull.Value, 1m);
            table.Rows.Add(3m, 0m, 2m);
            table.Rows.Add(4m, DBNull.Value, DBNull.Value);

            DoDetermineClosestFilmRoom finder = DoDetermineClosestFilmRoom.Instance;
            finder.OrganizationStructure = org;
            // Folder 0 counts as unset, so 3 walks up through 2 to 1 for 500; a parentless row
            // without a folder and an unknown key both give 0.
            Assert.Equal(500m, finder.DetermineClosestFilmRoom(3, org));
            Assert.Equal(500m, finder.DetermineClosestFilmRoom(1, org));
            Assert.Equal(0m, finder.DetermineClosestFilmRoom(4, org));
            Assert.Equal(0m, finder.DetermineClosestFilmRoom(99, org));

            // Lookups while another thread assigns the structure again still see all of it.
            Task writer = Task.Run(() => { for (int i = 0; i < 5000; i++) finder.OrganizationStructure = org; });
            while (!writer.IsCompleted)
                Assert.Equal(500m, finder.DetermineClosestFilmRoom(3, org));
            writer.Wait();

            // An empty DataSet named Other is rejected as the structure.
            Assert.Throws<ArgumentException>(() => finder.OrganizationStructure = new DataSet("Other"));
        }

        [Fact]
        public void EnvironmentHelper_NamesAndAddressesThisMachine()
        {
            // Only the start is compared, ignoring case, since the full name can carry more after
            // the machine name.
            Assert.StartsWith(Environment.MachineName, EnvironmentHelper.GetFullComputerName(), StringComparison.OrdinalIgnoreCase);

            // A null address is skipped; a client address must be IPv4 and belong to this host,
            // and the local address IPv4 and not loopback.
            string clientIP = EnvironmentHelper.GetClientLocalIP();
            if (clientIP != null)
            {
                Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(clientIP).AddressFamily);
                Assert.Contains(IPAddress.Parse(clientIP), Dns.GetHostAddresses(Dns.GetHostName()));
            }
            string localIP = EnvironmentHelper.GetLocalIP();
            if (localIP != null)
            {
                Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(localIP).AddressFamily);
                Assert.False(IPAddress.IsLoopback(IPAddress.Parse(localIP)));
            }
        }

        [Fact]
        public void DynamicMethodDelegate_CallsStaticAndInstanceMethods()
        {
            // A static method takes a null target; a second Create for the same MethodInfo returns
            // the same delegate.
            DynamicMethodDelegate half = DynamicMethodDelegateFactory.Create(typeof(Calculator).GetMethod("Half"));
            Assert.Equal(2.5m, half(null, new object[] { 5m }));
            Assert.Same(half, DynamicMethodDelegateFactory.Create(typeof(Calculator).GetMethod("Half")));

            Calculator calculator = new Calculator();
            DynamicMethodDelegate label = DynamicMethodDelegateFactory.Create(typeof(Calculator).GetMethod("Label"));
            Assert.Equal("room13", label(calculator, new object[] { "room", 3 }));
            // A void method returns null, and Offset shows it ran on the given instance.
            Assert.Null(DynamicMethodDelegateFactory.Create(typeof(Calculator).GetMethod("Reset"))(calculator, new object[0]));
            Assert.Equal(0, calculator.Offset);
            // Value types work too: AddDays runs on the boxed DateTime passed as target.
            Assert.Equal(new DateTime(2026, 12, 15), DynamicMethodDelegateFactory.Create(typeof(DateTime).GetMethod("AddDays"))(new DateTime(2026, 12, 14), new object[] { 1.0 }));

            // A short argument array throws TargetParameterCountException.
            Assert.Throws<TargetParameterCountException>(() => label(calculator, new object[] { "room" }));
        }
    }
}
