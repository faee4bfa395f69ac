using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velneto.RISr2.Lib.util
{
    /// <summary>
    /// Conference dictionary keys use the RIS day numbers returned by getRISDayNum, and must be
    /// whole numbers, because they are cast to int and looked up again.
    /// </summary>
    public class ConferenceHelper
    {
        /// <summary>
        /// Get RIS day number for given day of week
        /// </summary>
        public static int getRISDayNum(DayOfWeek dayOfWeek)
        {
            // Remains 0 only for a value outside the DayOfWeek range.
            int nDayNum = 0;

            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    nDayNum = 1;
                    break;
                case DayOfWeek.Monday:
                    nDayNum = 2;
                    break;
                case DayOfWeek.Tuesday:
                    nDayNum = 3;
                    break;
                case DayOfWeek.Wednesday:
                    nDayNum = 4;
                    break;
                case DayOfWeek.Thursday:
                    nDayNum = 5;
                    break;
                case DayOfWeek.Friday:
                    nDayNum = 6;
                    break;
                case DayOfWeek.Saturday:
                    nDayNum = 7;
                    break;
            }

            return nDayNum;
        }

        /// <summary>
        /// Returns the day number to add for next conference time from the curr day within the week
        /// </summary>
        private static int GetNumOfDaysToAddForNextConference(int nDayOfWeek, int nCurrDay)
        {
            // Gives 0 to 6 days ahead. E.g. a Monday conference (2) seen on Friday (6) gives (7 -
            // 6 + 2) % 7 = 3, and the same day gives 0.
            return ((7 - nCurrDay) + nDayOfWeek) % 7;
        }

        /// <summary>
        /// Returns the day number to reduce from the current day within the week for the previous conference 
        /// </summary>
        private static int GetNumOfDaysToReduceForPrevConference(int nDayOfWeek, int nCurrDay)
        {
            // Unary minus binds before %, and C# % keeps the sign of the dividend, so the result
            // is 0 to -6. E.g. Monday (2) seen from Friday (6) gives -(7 + 6 - 2) % 7 = -4.
            return -(7 + nCurrDay - nDayOfWeek) % 7;
        }
        
        /// <param name="doCheckConferencOccurredToday">if enabled, returns the next conference date if the conference has occurred today</param>
        /// <exception cref="Exception">"Could not find conference date"</exception>
        public static DateTime GetNextConferenceDate(DateTime dtCurrentDateTime,
                                                        Dictionary<decimal /*Day Number of the Week*/, DateTime /*Time of the day*/> lstConferenceDates,
                                                        List<DateTime> lstHolidays,
                                                        HolidayAction haHolidayAction,
                                                        bool doCheckConferencOccurredToday)
        {

            DateTime dtConferenceDateTime = DateTime.MinValue;
            DateTime dtCurrDateNoTime = dtCurrentDateTime.Date;
            int nConferenceDay = Int32.MaxValue;

            // Picks the earliest conference day on or after today in this week. If there is none,
            // it wraps to the earliest day of the next week. An empty dictionary makes Min throw.
            IEnumerable<KeyValuePair<decimal, System.DateTime>> results = lstConferenceDates
                                                .Where(days => days.Key >= getRISDayNum(dtCurrDateNoTime.DayOfWeek));
            if (results.Count() > 0)
            {
                nConferenceDay = (int)results.Min(x => x.Key); 
            }
            else
            {
                nConferenceDay = (int)lstConferenceDates.Min(x => x.Key);
            }

            if (dtCurrDateNoTime.AddDays(GetNumOfDaysToAddForNextConference(nConferenceDay, getRISDayNum(dtCurrDateNoTime.DayOfWeek))) < DateTime.MaxValue)
            {
                dtConferenceDateTime = dtCurrDateNoTime.AddDays(GetNumOfDaysToAddForNextConference(nConferenceDay, getRISDayNum(dtCurrDateNoTime.DayOfWeek)));

                // Only the time of day of the stored value is used. Its date part is ignored.
                dtConferenceDateTime = dtConferenceDateTime.Add(lstConferenceDates[nConferenceDay].TimeOfDay);
                
                // check holidays list
                bool blHoliday = false;
                foreach (DateTime dtHolidayDate in lstHolidays)
                {
                    if (dtHolidayDate.Date == dtConferenceDateTime.Date)
                    {
                        blHoliday = true;
                        break;
                    }
                }
                // Holidays are matched by date only, and only Disallow rejects them. The
                // passed-time check uses the clock, not dtCurrentDateTime. Each retry starts the
                // day after the rejected date.
                if (((haHolidayAction == HolidayAction.Disallow) && blHoliday) || 
                    (doCheckConferencOccurredToday && (dtConferenceDateTime < DateTime.Now)))              
                {
                    // getting the conference date as it is a holiday. So, get the next conference date.
                    dtConferenceDateTime = GetNextConferenceDate(dtConferenceDateTime.AddDays(1), lstConferenceDates, lstHolidays,
                                                                haHolidayAction, doCheckConferencOccurredToday);
                }

            }
            else
            {
                throw new Exception("Could not find conference date");
            }

            return dtConferenceDateTime;
        }

        /// <exception cref="Exception">"Could not find conference date"</exception>
        public static DateTime GetPrevConferenceDate(DateTime dtCurrentDateTime,
                                                        Dictionary<decimal /*Day Number of the Week*/, DateTime /*Time of the day*/> lstConferenceDates,
                                                        List<DateTime> lstHolidays,
                                                        HolidayAction haHolidayAction)
        {

            DateTime dtConferenceDateTime = DateTime.MinValue;
            DateTime dtCurrDateNoTime = dtCurrentDateTime.Date;
            int nConferenceDay = Int32.MaxValue;

            // Picks the latest conference day on or before today. If there is none, it wraps to
            // the latest day of the previous week.
            IEnumerable<KeyValuePair<decimal, System.DateTime>> results = lstConferenceDates
                                                .Where(days => days.Key <= getRISDayNum (dtCurrDateNoTime.DayOfWeek));
            if (results.Count() > 0)
            {
                nConferenceDay = (int)results.Max(x => x.Key); 
            }
            else
            {
                nConferenceDay = (int)lstConferenceDates.Max(x => x.Key);
            }

            if (dtCurrDateNoTime.AddDays(GetNumOfDaysToReduceForPrevConference(nConferenceDay, getRISDayNum(dtCurrDateNoTime.DayOfWeek))) > DateTime.MinValue)
            {
                dtConferenceDateTime = dtCurrDateNoTime.AddDays(GetNumOfDaysToReduceForPrevConference(nConferenceDay, getRISDayNum(dtCurrDateNoTime.DayOfWeek)));
                dtConferenceDateTime = dtConferenceDateTime.Add(lstConferenceDates[nConferenceDay].TimeOfDay);
                
                // check holidays list
                bool blHoliday = false;
                foreach (DateTime dtHolidayDate in lstHolidays)
                {
                    if (dtHolidayDate.Date == dtConferenceDateTime.Date)
                    {
                        blHoliday = true;
                        break;
                    }
                }
                // Unlike the next-date search, there is no check against the current time. Only a
                // disallowed holiday moves the search back a day.
                if (haHolidayAction == HolidayAction.Disallow && blHoliday)                
                {
                    // getting the conference date as it is a holiday. So, get the previous conference date.
                    dtConferenceDateTime = GetPrevConferenceDate(dtConferenceDateTime.AddDays(-1), lstConferenceDates, lstHolidays,
                                                                haHolidayAction);
                }

            }
            else
            {
                throw new Exception("Could not find conference date");
            }

            return dtConferenceDateTime;
        }

        public enum HolidayAction
        {
            Allow = 0,
            Warn = 1,      //Force user to Confirm
            Disallow = 2   //Disallow conference until the Date Passes
        }

    }
}
