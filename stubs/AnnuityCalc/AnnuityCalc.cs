// Replacement of the maker's annuitization engine (the profile's Annuitize().ObjCalc), loaded by the
// form through BaseCalcLoad. Action "Valid": is one settlement option open at the annuitization
// age, for the contract type? The option rules below are invented but plausible: a life option
// must start while the annuitant is young enough that its certain period ends by age 100, refund
// options are issued to 85, and interest-only is offered only on non-qualified money (a qualified
// contract must pay out its required minimum distributions).
using System;
using Library;

namespace AnnuityCalc
{
	public class Annuitize : IBaseCalc
	{
		private struct OptionRule
		{
			public string Tag;
			public int AgeMin;
			public int AgeMax;
			public bool NonQualifiedOnly;

			public OptionRule ( string tag, int age_min, int age_max, bool non_qualified_only )
			{
				Tag = tag;
				AgeMin = age_min;
				AgeMax = age_max;
				NonQualifiedOnly = non_qualified_only;
			}
		}

		private static readonly OptionRule[] Rules = new OptionRule[] {
			new OptionRule( "PeriodCertain", 0, 95, false ),
			new OptionRule( "LifeOnly", 40, 95, false ),
			new OptionRule( "LifeTenYear", 40, 90, false ),
			new OptionRule( "LifeTwentyYear", 40, 80, false ),
			new OptionRule( "LifeCashRefund", 40, 85, false ),
			new OptionRule( "LifeInstallmentRefund", 40, 85, false ),
			new OptionRule( "InterestOnly", 0, 95, true ),
			new OptionRule( "JointSurvivor", 45, 90, false ),
			new OptionRule( "JointSurvivorTenYear", 45, 85, false ),
		};

		public void Invoke ( Packet parm, Packet calc, Packet result, string action )
		{
			if ( String.Compare( action, "Valid", true ) != 0 ) {
				throw new ArgumentException( "AnnuityCalc does not know the action " + action );
				}

			result["AnnValid", 0] = Valid( calc.GetString( "AnnOption", 0 ), calc.GetInt32( "ClientAnnAge" ), calc.GetInt32( "Type" ) );
		}

		// An age of 0 means no annuitization age is chosen yet: only the contract type is tested.
		private static bool Valid ( string option, int age, int type )
		{
			for ( int i = 0; i < Rules.Length; i++ ) {
				OptionRule rule = Rules[i];
				if ( String.Compare( rule.Tag, option, true ) == 0 ) {
					if ( rule.NonQualifiedOnly && type != 0 ) {
						return false;
						}
					if ( age != 0 && ( age < rule.AgeMin || age > rule.AgeMax ) ) {
						return false;
						}
					return true;
					}
				}
			return false;
		}
	}
}
