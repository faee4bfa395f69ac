/*
 * Developer diagnostics. It works out whether the process runs under the Visual Studio hosting
 * process, gathers text lines into an optional shared buffer, and shows exceptions in a modal box.
 * The box appears to attached developers, or, through one entry point, when UsingTestInRIS is set.
 * The attached flag is computed once on first use, unless ShowVSOutputMessages assigns it first,
 * which also skips the check.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Velneto.RISr2.garvaRia.util
{
	public class VSDebug
	{		
		/// <summary>
		/// This always gives the same value as AttachedToVS.
		/// </summary>
		static public bool ShouldWriteLogs
		{
			get
			{
				return AttachedToVS();
			}
		}


        static bool mChecked = false;
        static bool mAttached = false;
        static public bool UsingTestInRIS = false;

        public static string DisplayTestInRISCaption;

        static public bool ShowVSOutputMessages
        {
            get
            {
                return mAttached;
            }
            // Setting this marks the check as done, so from then on AttachedToVS returns the
            // assigned value and never looks at the process name.
            set
            {
                mAttached = value;
                mChecked = true;
            }
        }

        static public bool AttachedToVS()
        {
            if (!mChecked)
            {
                // The test is only the ".vshost" suffix on the process name, so a process started
                // any other way counts as not attached.
                string processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                if (processName.EndsWith(".vshost"))
                {
                    mAttached = true;
                }

                mChecked = true;
            }
            return mAttached;
        }


        /// <summary>
        /// This stays null until other code assigns a StringBuilder, and until then WriteLine
        /// throws its text away.
        /// </summary>
        public static System.Text.StringBuilder InternalConsoleData = null;

        public static void WriteLine(string str)
        {
            if (InternalConsoleData != null)
            {
                // Locking on the builder keeps appends from different threads apart, so each line
                // stays next to its own newline.
                lock (InternalConsoleData)
                {
                    InternalConsoleData.Append(str);
                    InternalConsoleData.Append(Environment.NewLine);
                }
            }
        }

        private static bool blnDisableConsoleWriting = false;
        private static void ConsoleWrite(string str)
        {
            // Once Console.WriteLine has failed the flag stays set, and later calls return at once
            // without trying again.
            if (blnDisableConsoleWriting)
            {
                return;
            }

            try
            {
                Console.WriteLine(str);
            }
            catch
            {
                blnDisableConsoleWriting = true;
            }
        }

        //*********************************************************************************
        /// <summary>Shows an error message and exception to a developer attached to Visual Studio.</summary>
        /// <param name="msgCaption">Error Message</param>
        /// <param name="e">Exception</param>
        public static void DisplayErrorToVSDeveloper(string msgCaption, System.Exception e)
        {
            DisplayErrorToVSDeveloper(msgCaption, e, false);
        }
        private static void DisplayErrorToVSDeveloper(string msgCaption, System.Exception e, bool blnAlsoDisplayIfTestInRis)
        {
            // Avoid popup messages that occur in the Schedule Job.
            if (msgCaption != null && msgCaption.Contains("SCHEDULEDJOB"))
            {
                return;
            }

            // The caption depends on the entry point: the plain one names developers, and the
            // test-in-RIS one shows DisplayTestInRISCaption.
            string appDisplayMsg = "Only developers attached to VS should see this message.";
            if (blnAlsoDisplayIfTestInRis)
                appDisplayMsg = "Vue RIS - (" + DisplayTestInRISCaption + ")";


            // The box is shown when attached to Visual Studio, or when called through
            // DisplayErrorToVSDeveloperOrTestInRis with UsingTestInRIS set.
            if (AttachedToVS() || (blnAlsoDisplayIfTestInRis && UsingTestInRIS))
            {
                Exception useEx = e;

                if (msgCaption == null)
                    msgCaption = "";

                // With a caption or with no exception, a new exception carries the caption as its
                // message and wraps e, so the box always has something to show. An empty caption
                // with a real e shows e itself.
                if (msgCaption.Length > 0 || e == null)
                    useEx = new System.Exception(msgCaption, e);


                Microsoft.SqlServer.MessageBox.ExceptionMessageBox emb = new Microsoft.SqlServer.MessageBox.ExceptionMessageBox(useEx);
                emb.Caption = appDisplayMsg;
                // The new TopMost form as owner keeps the box in front of other windows. The box
                // is modal, so the form is disposed once it is closed.
                using (Form owner = new Form() { TopMost = true })
                    emb.Show(owner);
            }
        }

        public static void DisplayErrorToVSDeveloperOrTestInRis(string msg, System.Exception e)
        {
            DisplayErrorToVSDeveloper(msg, e, true);
        }
        //*********************************************************************************

    }
}
