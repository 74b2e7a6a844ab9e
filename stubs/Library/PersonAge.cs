// Replacement of the Library PersonAge: age at last birthday as of today, and a birth date for an age.
using System;

namespace Library
{
	public static class PersonAge
	{
		public static int CalcAgeLast(DateTime dob) {
			DateTime today = DateTime.Today;
			int age = today.Year - dob.Year;
			if (today.Month < dob.Month || (today.Month == dob.Month && today.Day < dob.Day)) {age--;}
			return Math.Max(0, age);
		}
		// The birthday that falls today, the given number of years back (ages out of range are held to 0 .. Year-1).
		public static DateTime CalcDateOfBirth(int age) {
			DateTime today = DateTime.Today;
			return today.AddYears(-Math.Max(0, Math.Min(age, today.Year - 1)));
		}
	}
}
