/*
 * Checks the static VSDebug switches: ShowVSOutputMessages forces AttachedToVS and ShouldWriteLogs
 * on, WriteLine appends to InternalConsoleData once one is set, and the error display calls return
 * without a box when not attached or for a scheduled job. Tests restore the static state in
 * finally so later tests start from the defaults.
 */
using System;
using System.Text;
using Velneto.RISr2.garvaRia.util;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    /// <summary>
    /// No test here opens the modal box: it waits for a click. A box opened by mistake fails the
    /// test, since there is no display to show it on.
    /// </summary>
    public class VSDebugTests
    {
        [Fact]
        public void AttachedToVS_IsFalseUntilShowVSOutputMessagesOverridesIt()
        {
            // Without the override this is false in the test run.
            Assert.False(VSDebug.AttachedToVS());
            try
            {
                VSDebug.ShowVSOutputMessages = true;
                Assert.True(VSDebug.AttachedToVS());
                Assert.True(VSDebug.ShouldWriteLogs);
            }
            finally
            {
                VSDebug.ShowVSOutputMessages = false;
            }
            Assert.False(VSDebug.ShouldWriteLogs);
        }

        [Fact]
        public void WriteLine_CollectsLinesOnceABuilderIsSet()
        {
            // With no builder the line is dropped; the new builder then holds only what follows.
            VSDebug.InternalConsoleData = null;
            VSDebug.WriteLine("lost");

            VSDebug.InternalConsoleData = new StringBuilder();
            try
            {
                VSDebug.WriteLine("one");
                VSDebug.WriteLine("two");
                Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, VSDebug.InternalConsoleData.ToString());
            }
            finally
            {
                VSDebug.InternalConsoleData = null;
            }
        }

        [Fact]
        public void DisplayErrorToVSDeveloper_ShowsNoBoxWhenNotAttachedOrForAScheduledJob()
        {
            VSDebug.ShowVSOutputMessages = false;
            // Not attached, none of these calls shows a box, and a null caption is accepted.
            VSDebug.DisplayErrorToVSDeveloper("caption", new Exception("inner"));
            VSDebug.DisplayErrorToVSDeveloperOrTestInRis("caption", new Exception("inner"));
            VSDebug.DisplayErrorToVSDeveloper(null, new Exception("inner"));

            VSDebug.ShowVSOutputMessages = true;
            VSDebug.UsingTestInRIS = true;
            try
            {
                // Attached but under UsingTestInRIS, a caption naming SCHEDULEDJOB shows no box,
                // even with a null exception.
                VSDebug.DisplayErrorToVSDeveloper("SCHEDULEDJOB failed", new Exception("inner"));
                VSDebug.DisplayErrorToVSDeveloperOrTestInRis("SCHEDULEDJOB failed", null);
            }
            finally
            {
                VSDebug.ShowVSOutputMessages = false;
                VSDebug.UsingTestInRIS = false;
            }
        }
    }
}
