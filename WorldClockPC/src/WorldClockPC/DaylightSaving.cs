/*
 * Rules register themselves in one shared static list when constructed, and the static lookups
 * scan that list in insertion order. Offset turns each rule's ComplexDate bounds into dates for
 * the given year and yields the rule's offset inside that period, else zero.
 */
using System;
using System.Collections.Generic;

namespace WorldClockPC
{
	public class DaylightSaving
	{
		private string name;
		private int timeOffset;

		private ComplexDate activeFrom;
		private ComplexDate activeUntil;

		private float applicableZoneStart;
		private float applicableZoneEnd;

		public DaylightSaving(string name, int timeOffset, ComplexDate activeFrom, ComplexDate activeUntil, float applicableZoneStart, float applicableZoneEnd)
		{
			this.name = name;
			this.timeOffset = timeOffset;

			this.activeFrom = activeFrom;
			this.activeUntil = activeUntil;

			this.applicableZoneStart = applicableZoneStart;
			this.applicableZoneEnd = applicableZoneEnd;

			// Each constructed rule is appended, so rules with the same name are all kept and only
			// the first is found by name.
			DaylightSaving.Rules.Add(this);
		}

		public string	Name
		{
			get { return name; }
		}

		public static int GetIndex(DaylightSaving dst)
		{
			int index = 0;

			foreach (DaylightSaving d in Rules)
			{
				if (Object.ReferenceEquals(d, dst))
				{
					break;
				}

				index++;
			}

			// When dst is absent the loop runs to the end and this equals Rules.Count.
			return index;
		}

		public static DaylightSaving FindByName(string name)
		{
			DaylightSaving dst = null;

			foreach (DaylightSaving d in Rules)
			{
				if (d.name == name)
				{
					dst = d;
					break;
				}
			}

			// Null when no rule has the name.
			return dst;
		}

		public static DaylightSaving[] FindAllInZone(float zone)
		{
			List<DaylightSaving> dsts = new List<DaylightSaving>();

			foreach (DaylightSaving d in Rules)
			{
				// Both zone bounds are inclusive, so a zone equal to either end matches.
				if (zone >= d.applicableZoneStart && zone <= d.applicableZoneEnd)
				{
					dsts.Add(d);
				}
			}

			return dsts.ToArray();
		}

		public int Offset(DateTime time)
		{
			int offset = 0;

			// Both bounds are taken in time's own year. When the start falls after the end, the
			// period crosses the new year and applies from the start on or up to the end. Exact
			// boundary moments are excluded.
			DateTime activeFrom		= this.activeFrom.GetDateTime(time.Year);
			DateTime activeUntil	= this.activeUntil.GetDateTime(time.Year);

			if (activeFrom < activeUntil ? time > activeFrom && time < activeUntil : time > activeFrom || time < activeUntil)
			{
				offset = timeOffset;
			}

			return offset;
		}

		/// <summary>
		/// A rule's position in this list is the index GetIndex reports.
		/// </summary>
		public static List<DaylightSaving> Rules = new List<DaylightSaving>();
	}
}
