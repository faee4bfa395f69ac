/*
 * Builds a performance summary from trace files in the current directory. Phase one parses every
 * line of each p*.txt file, orders the lines by timestamp key, and appends them to SeqData.txt. It
 * inserts a blank line wherever more than 50 seconds pass between lines, then deletes the source
 * files. Phase two rereads all of SeqData.txt, including lines appended by earlier runs, and
 * groups durations by action name. It returns CSV rows of name, hits and trimmed average, followed
 * by an overall weighted average.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

namespace Velneto.RISr2.r2Perf
{
    public class GetSummaryLines
    {
        public static List<string> getSummaryLines()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            foreach (string startfile in System.IO.Directory.GetFiles(".", "p*.txt"))
            {
                string[] lines = System.IO.File.ReadAllLines(startfile);
                foreach (string line in lines)
                {
                    if (line.Length > 0)
                    {			//Pool Transaction 1.310(c:15:31): loadBO 4
                        Entry entry = new Entry(line);
                        // Keyed by timestamp, with a running count after it so entries with the
                        // same time are all kept.
                        ht[entry.strTime + "_" + ht.Count] = entry;
                    }
                }
            }

            System.Collections.ArrayList keys = new ArrayList(ht.Keys);
            // The keys sort as strings, so the order follows the timestamp text character by
            // character, and the running count only breaks ties.
            keys.Sort();
            StringBuilder sb = new StringBuilder();

            // lastTime starts at 01:01:01, so the first entry is preceded by a blank line only if
            // its time is later than 01:01:51.
            TimeSpan lastTime = new TimeSpan(1, 1, 1);
            foreach (string key in keys)
            {
                Entry entry = ht[key] as Entry;
                // Characters 11 to 18 of the raw line must parse as a time of day in hh:mm:ss
                // form, or TimeSpan.Parse throws.
                string timetoparse = entry.orig.Substring(11, 8);
                TimeSpan time = TimeSpan.Parse(timetoparse);
                if (time.Subtract(lastTime).TotalSeconds > 50)
                    sb.Append("\r\n");
                lastTime = time;

                // Names that start with "!" (lines without UseCase.execute) are written unchanged.
                // Other lines are written as the first 20 characters of the raw line, then
                // Manager.Method, ": " and the ms value, so the duration ends the line after a
                // space.
                if (!entry.Line.StartsWith("!"))
                {		// use timeofday as real time
                    sb.Append(entry.orig.Substring(0, 20) + entry.Line + ": " + entry.ms);
                }
                else
                    sb.Append(entry.orig);

                sb.Append("\r\n");
            }
            // Errors while appending or deleting are swallowed, so the source files can remain.
            // Phase two still reads SeqData.txt and throws if the file was never created.
            try
            {
                System.IO.File.AppendAllText("SeqData.txt", sb.ToString());
                foreach (string startfile in System.IO.Directory.GetFiles(".", "p*.txt"))
                {
                    System.IO.File.Delete(startfile);
                }
            }
            catch (Exception) { }

            {
                //phaseTwo - parse /SeqData.txt
                System.Collections.Hashtable ht2 = new Hashtable();
                string[] lines2 = System.IO.File.ReadAllLines("SeqData.txt");

                foreach (string line in lines2)
                {
                    // Lines shorter than 20 characters after trimming are skipped, and this
                    // includes the blank separator lines.
                    if (line.Trim().Length < 20)
                        continue;
                    // A line that fails to parse is counted under "Error during parse" with 0 ms
                    // instead of stopping the summary.
                    Entry entry = new Entry(line, true);			//true = Seq File
                    string key = entry.Line;
                    if (!ht2.Contains(key))
                        ht2[key] = new List<int>();

                    ((List<int>)ht2[key]).Add(entry.ms);
                }

                List<string> topactions = new List<string>();
                topactions.Add("WS Method, # of Hits, avg");

                int total = 0;
                int time = 0;
                foreach (string key in ht2.Keys)
                {
                    List<int> list = (List<int>)ht2[key];
                    string line = key + "," + list.Count;
                    list.Sort();

                    // The sorted times are trimmed by 10% at each end, rounded down. With 25 hits
                    // ignoreNum is 2 and the middle 21 are averaged; with fewer than 10 hits
                    // nothing is dropped.
                    int ignoreNum = (int)(list.Count * .1);			//ignore 10% at each end

                    int avg = Average(list.GetRange(ignoreNum, list.Count - ignoreNum * 2));
                    // The trimmed average is weighted by the full hit count. The final figure time
                    // / total is therefore a mean per hit in whole milliseconds.
                    time += list.Count * avg;
                    total += list.Count;
                    line += "," + avg;

                    topactions.Add(line);
                }
                if (total > 0)
                    topactions.Add("\r\nAverage Usecase time is: " + (time / total) + "ms.");

                return topactions;
            }
        }

        /// <summary>
        /// Returns an integer mean, truncated. Every group holds at least one value and trimming
        /// removes at most a fifth, so the list is never empty here.
        /// </summary>
        private static int Average(List<int> list)
        {
            int sum = 0;
            foreach (int i in list)
                sum += i;
            return sum / list.Count;
        }

    }

    /// <summary>
    /// Holds one parsed trace line: strTime is its sort key, Line the action name, ms the duration
    /// and orig the raw text.
    /// </summary>
    public class Entry
    {
        public string strTime;
        public string Line = "";
        public int ms = 0;
        public string orig = "";

        // 5-16 09:35:59:868 - r2.PhoneWindow 9
        public Entry(string line, bool seqDataFileFormat)
        {
            // Reads the SeqData format: the time comes before the first space, the name runs from
            // there to the first '(' or ':', and ms follows the last space. Any parse failure sets
            // the placeholder values below instead of throwing.
            try
            {
                orig = line;
                int pos = line.IndexOf(' ');
                strTime = line.Substring(0, pos);
                Line = line.Substring(pos + 1);
                Line = Line.Substring(0, Line.IndexOfAny(new char[] { '(', ':' }));
                ms = int.Parse(line.Substring(line.LastIndexOf(' ') + 1));
            }
            catch
            {
                orig = line;
                Line = "Error during parse";
                ms = 0;
                strTime = "2008-04-30T11:20:31";
            }
        }

        // Pool Visit 16.53(c:7:7): LibCommonActions.EventCreate
        //UseCase.execute Manager 'r2.PetManager' Method 'delete'
        public Entry(string line)
        {
            //p2008-08-04T10_43_12.416- Transaction 1(c:797:28866): r2.UseCase.execute Manager 'r2.PetManager' Method 'delete'  takes 82
            int pos = 0;
            int pos2 = 0;
            // For UseCase.execute lines the name is Manager.Method built from the two quoted
            // values, so 'r2.PetManager' and 'delete' give r2.PetManager.delete. A manager value
            // with no closing quote gives "?".
            if (line.Contains("UseCase.execute "))
            {
                pos = line.IndexOf("Manager '") + 9;
                pos2 = line.IndexOf("'", pos + 1) - pos;
                if (pos2 < 0)
                    Line = "?";
                else
                {
                    Line = line.Substring(pos, pos2);

                    pos = line.IndexOf("Method '") + 8;
                    pos2 = line.IndexOf("'", pos + 1) - pos;
                    Line = Line + "." + line.Substring(pos, pos2);
                }
            }
            else
            {
                // Other lines become "!UseCase -- " plus the text between the first "- " and the
                // last ':', and the "!" makes phase one write them verbatim.
                pos = line.IndexOf("- ") + 2;
                pos2 = line.LastIndexOf(':');
                Line = "!UseCase -- " + line.Substring(pos, pos2 - pos).Trim();
            }

            // r2.UseCase.execute Manager 'r2.PetManager' Method
            if (Line.Length > 80)
                Line = Line.Substring(0, 80);

            orig = line;
            string[] elements = line.Split(' ');
            // The key is the first field followed by the second, left-padded with zeros to 12
            // characters. So "9" becomes "000000000009" and sorts before a padded "10".
            strTime = elements[0] + elements[1].PadLeft(12, '0');

            //2008-04-30T10_36_25.646 - r2.System Factory 1(c:14:27): r2.SystemFactory.create
            pos = line.LastIndexOf(':');
            // The duration is whatever follows the last ':' and must be an integer. Unlike the
            // other constructor, there is no fallback, so bad input throws here.
            ms = int.Parse(line.Substring(pos + 1).Trim());
        }
    }

}
