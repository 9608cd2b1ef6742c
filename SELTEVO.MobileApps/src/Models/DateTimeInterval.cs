/*
 * Immutable date-time range. The constructor orders the two endpoints so that Start never exceeds
 * End, and every change returns a new interval.
 */
using System;

namespace SELTEVO.MobileApps.Models
{
    public struct DateTimeInterval
    {
        public readonly DateTime Start;

        public readonly DateTime End;

        public DateTimeInterval(DateTime start, DateTime end)
        {
            // Endpoints given in reverse are swapped. Equal values take the else branch, which is
            // harmless because both ends are then the same.
            if (start < end)
            {
                Start = start;
                End = end;
            }
            else
            {
                End = start;
                Start = end;
            }
        }
        /// <summary>
        /// Both ends are inclusive.
        /// </summary>
        public bool Containts(DateTime dateTime) => Start <= dateTime && dateTime <= End;
        public string Text()
        {
            // Two times on the same calendar day print as a single date. Otherwise both dates
            // print, joined by a dash.
            if (Start.Date == End.Date)
                return End.ToString("dd.MM.yyyy");
            else
                return Start.ToString("dd.MM.yyyy") + "-" + End.ToString("dd.MM.yyyy");
        }
        /// <summary>
        /// The new value goes through the constructor, so a start later than End swaps the two.
        /// </summary>
        public DateTimeInterval SetStart(DateTime newStart) => new DateTimeInterval(newStart, this.End);
        public DateTimeInterval SetEnd(DateTime newEnd) => new DateTimeInterval(this.Start, newEnd);
    }
}
