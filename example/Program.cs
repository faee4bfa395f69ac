/*
 * Runs three library jobs in turn and prints each result: a password encrypted and decrypted with
 * the same key string, a weekly trigger shown as text, as its first run time and as XML, and a
 * small order document turned into HTML. The jobs share no state, so their order only sets the
 * order of the output.
 */
using System;
using System.Text;
using Velneto.RISr2.Interface.Common;
using Velneto.RISr2.Lib.ApplicationServer;
using Velneto.RISr2.Lib.util;

namespace Example
{
    /// <summary>
    /// Calls a few of the library's jobs the way a calling program would, and prints the results.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string cipher = AesHelper.EncryptPassword("radiology", "site key");
            Console.WriteLine("Encrypted password: " + cipher);
            // DecryptPassword returns bytes, so they are read back as UTF-8 to show the original
            // text.
            Console.WriteLine("Decrypted password: " + Encoding.UTF8.GetString(AesHelper.DecryptPassword(cipher, "site key")));

            WeeklyAppServTrigger trigger = new WeeklyAppServTrigger(new DateTime(2027, 1, 5, 9, 30, 0), 1,
                new[] { DayOfWeek.Monday, DayOfWeek.Thursday });
            Console.WriteLine();
            Console.WriteLine("Weekly trigger: " + trigger.DisplayString());
            Console.WriteLine("First run:      " + trigger.EvaluateFirstRuntime().ToString("yyyy-MM-dd HH:mm"));
            Console.WriteLine(trigger.ToString());

            Console.WriteLine();
            Console.WriteLine(XMLHelper.TransformXmlToHtml("<order accession=\"A100\"><exam>CT head</exam></order>"));
        }
    }
}
