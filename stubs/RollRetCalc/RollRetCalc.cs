// Replacement of the maker's rolling-returns engine RollRetCalc, loaded by the form through
// ProdCalcLoad with action "Values". It credits the chosen allocation over every rolling period of
// the index history that ships beside this dll (RollRetCalc.History.txt: annual closes, invented
// but plausible levels, one column per FundType) with each strategy's crediting rules from the
// product profile (IndexStrategy(n).Equity(Illustrated): Cap, Part, Spread, Floor, Term; Trigger
// for MethodType TRG), and returns the annualized credited returns that RollRetPrint reports.
// Result keys (rates are percents a year, 2 decimals; k = 0..Periods-1, s = 0..strategies-1):
//   Years, Periods, HistoryFrom, HistoryTo, PeriodFrom[k], PeriodTo[k] (close years), Return[k],
//   BlendLow, BlendAverage, BlendHigh (the allocation), Debug (path, debug mode only),
//   Result[s]: Tag, Name, FundIndex, MethodName, Percent, Cap, Part, Spread, Floor, Trigger, Term,
//   Years, Periods, Return[k], IndexReturn[k], Low, Average, High.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Library;

namespace RollRetCalc
{
	public class RollRetCalc : IProdCalc
	{
		// Length of each rolling period, in years.
		private const int PeriodYears = 10;

		public void Invoke ( ProdProfile profile, Packet data_drv, Packet data_parm, Packet data_out, string action )
		{
			if ( action != "Values" ) {
				throw new ArgumentException( "RollRetCalc does not know the action " + action );
				}

			string folder = Path.GetDirectoryName( typeof( RollRetCalc ).Assembly.Location );
			ArrayList years = new ArrayList();
			Hashtable closes = LoadHistory( Path.Combine( folder, "RollRetCalc.History.txt" ), years );
			int first = (int)years[0];
			int total = years.Count - PeriodYears;
			if ( total < 1 ) {
				throw new InvalidDataException( "RollRetCalc: the index history is shorter than one period" );
				}

			string prefix = StrategyPrefix( profile, data_parm.GetString( "PropStateCode" ) );
			ArrayList allocation = data_parm.PullArrayList( "Allocation" );
			decimal weight_total = 0m;
			foreach ( Packet a in allocation ) {
				weight_total += a.GetDecimal( "Percent" );
				}

			data_out.Reset();
			data_out["Years"] = PeriodYears;
			data_out["HistoryFrom"] = first;
			data_out["HistoryTo"] = (int)years[years.Count - 1];
			data_out["Periods"] = total;
			for ( int k = 0; k < total; k++ ) {
				data_out["PeriodFrom", k] = first + k;
				data_out["PeriodTo", k] = first + k + PeriodYears;
				}

			double[] blend = new double[total];
			string debug = String.Empty;
			for ( int s = 0; s < allocation.Count; s++ ) {
				Packet a = (Packet)allocation[s];
				string key = FindStrategy( profile, prefix, a.GetString( "Tag" ) );
				string fund = profile.GetString( key + "FundType" );
				double[] level = (double[])closes[fund.ToUpperInvariant()];
				if ( level == null ) {
					throw new InvalidDataException( "RollRetCalc: no index history for " + fund );
					}
				string rules = key + "Equity(Illustrated).";
				bool trigger = String.Compare( profile.GetString( key + "MethodType" ), "TRG", true ) == 0;
				double cap = (double)profile.GetDecimal( rules + "Cap" ) / 100.0;
				double part = (double)profile.GetDecimal( rules + "Part" ) / 100.0;
				double spread = (double)profile.GetDecimal( rules + "Spread" ) / 100.0;
				double floor = (double)profile.GetDecimal( rules + "Floor" ) / 100.0;
				double rate_trigger = (double)profile.GetDecimal( rules + "Trigger" ) / 100.0;
				int term = Math.Max( 1, profile.GetInt32( rules + "Term" ) );
				if ( !profile.Exists( rules + "Part" ) ) {
					part = 1.0;
					}

				// The credit of the term that ends at close y (none before the first full term).
				double[] credit = new double[level.Length];
				for ( int y = term; y < level.Length; y++ ) {
					double change = level[y] / level[y - term] - 1.0;
					double rate;
					if ( trigger ) {
						rate = change >= 0.0 ? rate_trigger : floor;
						}
					else {
						rate = change * part - spread;
						if ( cap > 0.0 ) {
							rate = Math.Min( cap, rate );
							}
						}
					credit[y] = Math.Max( floor, rate );
					debug += a.GetString( "Tag" ) + "\t" + ( first + y ) + "\t" + Round( change ) + "\t" + Round( credit[y] ) + "\r\n";
					}

				Packet p = new Packet();
				p["Tag"] = a.GetString( "Tag" );
				p["Name"] = profile.GetString( key + "Name" );
				p["FundIndex"] = profile.GetString( key + "FundIndex" );
				p["MethodName"] = profile.GetString( key + "MethodName" );
				p["Percent"] = a.GetDecimal( "Percent" );
				p["Cap"] = (decimal)cap * 100m;
				p["Part"] = (decimal)part * 100m;
				p["Spread"] = (decimal)spread * 100m;
				p["Floor"] = (decimal)floor * 100m;
				p["Trigger"] = (decimal)rate_trigger * 100m;
				p["Term"] = term;
				p["Years"] = PeriodYears;
				p["Periods"] = total;
				double weight = (double)( a.GetDecimal( "Percent" ) / weight_total );
				decimal[] ret = new decimal[total];
				for ( int k = 0; k < total; k++ ) {
					double growth = 1.0;
					// Terms run from the start of the period; a last, unfinished term earns nothing.
					for ( int y = k + term; y <= k + PeriodYears; y += term ) {
						growth *= 1.0 + credit[y];
						}
					blend[k] += weight * growth;
					ret[k] = Round( Math.Pow( growth, 1.0 / PeriodYears ) - 1.0 );
					p["Return", k] = ret[k];
					p["IndexReturn", k] = Round( Math.Pow( level[k + PeriodYears] / level[k], 1.0 / PeriodYears ) - 1.0 );
					}
				Summary( p, String.Empty, ret );
				data_out["Result", s] = p;
				}

			// The allocation: each strategy's share grows on its own (no rebalancing).
			decimal[] mix = new decimal[total];
			for ( int k = 0; k < total; k++ ) {
				mix[k] = Round( Math.Pow( blend[k], 1.0 / PeriodYears ) - 1.0 );
				data_out["Return", k] = mix[k];
				}
			Summary( data_out, "Blend", mix );

			if ( data_parm.GetBoolean( "Debug" ) ) {
				string path = Path.Combine( Path.GetTempPath(), "RollRetCalc.Debug.txt" );
				File.WriteAllText( path, "Tag\tYear\tIndex change\tCredited\r\n" + debug );
				data_out["Debug"] = path;
				}
		}

		// Lowest, average and highest of the annualized returns, keys prefixed by prefix.
		private static void Summary ( Packet p, string prefix, decimal[] ret )
		{
			decimal best = ret[0], worst = ret[0], sum = 0m;
			for ( int k = 0; k < ret.Length; k++ ) {
				best = Math.Max( best, ret[k] );
				worst = Math.Min( worst, ret[k] );
				sum += ret[k];
				}
			p[prefix + "Low"] = worst;
			p[prefix + "Average"] = Math.Round( sum / ret.Length, 2 );
			p[prefix + "High"] = best;
		}

		// A rate as a percent with 2 decimals.
		private static decimal Round ( double rate )
		{
			return Math.Round( (decimal)rate * 100m, 2 );
		}

		// The strategies of a state-specific block replace the product's, as in the form.
		private static string StrategyPrefix ( ProdProfile profile, string state )
		{
			string prefix = "StateSpecific(" + state + ").";
			if ( profile.Exists( prefix + "IndexStrategy(0).Root" ) ) {
				return prefix;
				}
			return String.Empty;
		}

		private static string FindStrategy ( ProdProfile profile, string prefix, string tag )
		{
			for ( int i = 0; profile.Exists( prefix + "IndexStrategy(" + i + ").Root" ); i++ ) {
				string key = prefix + "IndexStrategy(" + i + ").";
				if ( String.Compare( profile.GetString( key + "StrategyTag" ), tag, true ) == 0 ) {
					return key;
					}
				}
			throw new ArgumentException( "RollRetCalc: the product has no strategy " + tag );
		}

		// The history file: ';' comment lines, a heading line "Year<TAB>index name<TAB>...", then
		// one line per year of closes. Returns the closes by upper-cased index name.
		private static Hashtable LoadHistory ( string file_name, ArrayList years )
		{
			ArrayList rows = new ArrayList();
			string[] names = null;
			foreach ( string line in File.ReadAllLines( file_name ) ) {
				if ( line.Trim().Length == 0 || line.StartsWith( ";" ) ) {
					continue;
					}
				string[] cells = line.Split( '\t' );
				if ( names == null ) {
					names = cells;
					}
				else {
					years.Add( Int32.Parse( cells[0], CultureInfo.InvariantCulture ) );
					rows.Add( cells );
					}
				}

			Hashtable closes = new Hashtable();
			for ( int c = 1; c < names.Length; c++ ) {
				double[] level = new double[rows.Count];
				for ( int r = 0; r < rows.Count; r++ ) {
					level[r] = Double.Parse( ( (string[])rows[r] )[c], CultureInfo.InvariantCulture );
					}
				closes[names[c].Trim().ToUpperInvariant()] = level;
				}
			return closes;
		}
	}
}
