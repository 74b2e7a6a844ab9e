// Replacement of the maker's Library.MyAge: the client's age, from a date of birth or an entered age.
using System;

namespace Library
{
	/// <summary>
	/// The client's age, taken either from a date of birth (ages counted to today) or from an age
	/// entered as it is. Changed reports whether the age or its date of birth changed.
	/// </summary>
	public class MyAge
	{
		private int age_last;
		private int age_nearest;
		private DateTime dob = DateTime.Today;
		private bool has_dob;

		public MyAge() { }

		public int AgeLast { get { return age_last; } }
		public int AgeNearest { get { return age_nearest; } }
		/// <summary>The date of birth last given (in use when HasDOB).</summary>
		public DateTime DOB { get { return dob; } }
		public bool HasDOB { get { return has_dob; } }

		/// <summary>Takes the age from a date of birth; true when the date or the age changed.</summary>
		public bool Changed(DateTime date_of_birth)
		{
			DateTime today = DateTime.Today;
			date_of_birth = date_of_birth.Date;
			int last = today.Year - date_of_birth.Year;
			if ( date_of_birth.AddYears( last ) > today ) {
				last--;
				}
			if ( last < 0 ) {
				last = 0;
				}
			// The nearest birthday is the next one once half a year has passed since the last.
			int nearest = last;
			if ( date_of_birth.AddYears( last ).AddMonths( 6 ) <= today ) {
				nearest++;
				}
			bool changed = !has_dob || dob != date_of_birth || age_last != last || age_nearest != nearest;
			has_dob = true;
			dob = date_of_birth;
			age_last = last;
			age_nearest = nearest;
			return changed;
		}

		/// <summary>
		/// Takes an entered age, dropping the date of birth from use (DOB keeps the last one, for a
		/// page that shows it again); true when the age changed or the date of birth was dropped. An
		/// emptied box gives 0, taken as it is; an age below 0 is no age: it changes nothing.
		/// </summary>
		public bool Changed(int age)
		{
			if ( age < 0 ) {
				return false;
				}
			bool changed = has_dob || age_last != age || age_nearest != age;
			has_dob = false;
			age_last = age;
			age_nearest = age;
			return changed;
		}
	}
}
