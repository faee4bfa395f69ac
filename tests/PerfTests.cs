/*
 * Checks the timing tools. TimeDiffHelper.Mark writes a timed line to a per-thread perf file, and
 * GetSummaryLines.getSummaryLines folds such files into a per-action summary and SeqData.txt.
 * TimeZoneConfig reads and sets a time zone, and TimeDiffHelper.Ticks counts milliseconds. The
 * perf test runs in a fresh temporary working folder, which it deletes afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using garvaria;
using TimeZoneLibrary;
using Velneto.RISr2.r2Perf;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public class PerfTests
    {
        // Mark's folder outside a web application. Off Windows it is only a prefix of the file
        // names in the working folder.
        private const string PerfFolder = @"C:\perf\\";

        [Fact]
        public void Marks_WritePerfLinesThatGetSummaryLinesSums()
        {
            string previous = Environment.CurrentDirectory;
            // A unique folder keeps these files apart from other runs. The previous working folder
            // is restored in finally.
            string folder = Path.Combine(Path.GetTempPath(), "perf" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            try
            {
                File.WriteAllText(PerfFolder + "config.txt", "Marks_\n0\n");
                // The first Mark writes no line. The second writes the one line checked below,
                // whose time covers the 20 ms sleep.
                TimeDiffHelper.Mark();
                Thread.Sleep(20);
                TimeDiffHelper.Mark("scan loaded");

                // Each thread has its own perf file, named by its managed thread ID.
                string perfFile = "perf" + Thread.CurrentThread.ManagedThreadId + ".txt";
                string line = File.ReadAllLines(PerfFolder + perfFile).Single(l => l.Length > 0);
                Assert.Contains(" - PerfTests.Marks_WritePerfLinesThatGetSummaryLinesSums scan loaded: ", line);
                // The elapsed milliseconds are the last word of the line. The range 15 to 10000
                // allows for timer granularity and a slow machine.
                int ms = int.Parse(line.Substring(line.LastIndexOf(' ') + 1));
                Assert.InRange(ms, 15, 10000);

                // getSummaryLines runs in the perf folder.
                File.Move(PerfFolder + perfFile, perfFile);
                List<string> summary = GetSummaryLines.getSummaryLines();

                // getSummaryLines removes the perf file it read and copies its line into
                // SeqData.txt.
                Assert.False(File.Exists(perfFile));
                Assert.Contains(line, File.ReadAllText("SeqData.txt"));
                // The action is the text between the first space and the last colon. The summary
                // lists it with one hit and its single time as the average, followed by the
                // overall average.
                string action = line.Substring(line.IndexOf(' ') + 1, line.LastIndexOf(':') - line.IndexOf(' ') - 1);
                Assert.Equal(new[] { "WS Method, # of Hits, avg", action + ",1," + ms, "\r\nAverage Usecase time is: " + ms + "ms." }, summary);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TimeZone_GivesThisMachinesZoneThenTheOneSet()
        {
            TimeZoneConfig.TimeZoneInformation local = TimeZoneConfig.GetTimeZone();
            // bias is the negative of the UTC offset in minutes; for example, UTC+1 gives -60.
            Assert.Equal(-(int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes, local.bias);
            Assert.False(string.IsNullOrEmpty(local.standardName));

            // A bias of -330 stands for UTC+5:30. Only the month and day of the standard date are
            // set.
            TimeZoneConfig.TimeZoneInformation india = new TimeZoneConfig.TimeZoneInformation
            {
                bias = -330,
                standardName = "India Standard Time",
                daylightName = "India Daylight Time",
                standardDate = new TimeZoneConfig.SystemTime { month = 3, day = 2 }
            };
            TimeZoneConfig.SetTimeZone(india);

            TimeZoneConfig.TimeZoneInformation now = TimeZoneConfig.GetTimeZone();
            Assert.Equal(-330, now.bias);
            Assert.Equal("India Standard Time", now.standardName);
            Assert.Equal("India Daylight Time", now.daylightName);
            Assert.Equal(3, now.standardDate.month);
            Assert.Equal(2, now.standardDate.day);
        }

        [Fact]
        public void Ticks_CountMilliseconds()
        {
            long start = TimeDiffHelper.Ticks();
            Thread.Sleep(50);
            // 50 ms of sleep must read as 40 to 5000 ticks, so each tick here is a millisecond.
            Assert.InRange(TimeDiffHelper.Ticks() - start, 40, 5000);
        }
    }
}
