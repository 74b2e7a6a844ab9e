// Replacement of the calculation engine the profile names in ObjCalc (EIACalc.dll): a year-by-year model of a
// fixed indexed annuity read from the product profile and the form's input packets. Actions: GetInfo,
// StrategyAnalysis, Values, Find.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using Library;

namespace EIACalc
{
	public class EIACalc : IProdCalc
	{
		public void Invoke(ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, string action)
		{
			switch (action) {
			case "GetInfo":
				// The grid passes its input packet in place of the person and its option packet in place of In.
				GetInfo(profile, data_in, data_out);
				break;
			case "StrategyAnalysis":
				StrategyAnalysis(profile, data_in, data_out);
				break;
			case "Values":
				Values(profile, data_in, data_out);
				break;
			case "Find":
				Find(profile, data_in, data_out);
				break;
			default:
				throw new ArgumentException("EIACalc: unknown action " + action);
			}
		}

		#region profile
		internal static decimal[] ParseList(string text)
		{
			ArrayList list = new ArrayList();
			foreach (string s in text.Split(',')) {
				if (s.Trim().Length > 0) list.Add(decimal.Parse(s.Trim(), CultureInfo.InvariantCulture));
			}
			return (decimal[])list.ToArray(typeof(decimal));
		}

		// Strategies live under StateSpecific(<state>) when that block has them, else at the product level.
		internal static string StrategyPrefix(ProdProfile profile, string state)
		{
			string prefix = "StateSpecific(" + state + ").";
			if (profile.Exists(prefix + "IndexStrategy(0).Root")) return prefix;
			return string.Empty;
		}

		// The strategies that may be quoted: enabled, approved (+1) in the state, home-office ones only for the home office.
		internal static ArrayList ListQuoted(ProdProfile profile, string state, bool home_office)
		{
			ArrayList list = new ArrayList();
			string prefix = StrategyPrefix(profile, state);
			for (int i = 0; ; i++) {
				string p = prefix + "IndexStrategy(" + i.ToString() + ").";
				if (!profile.Exists(p + "Root")) break;
				if (!profile.GetBoolean(p + "Enabled")) continue;
				if (profile.Exists(p + "State().Root") && profile.GetInt32(p + "State()." + state) != 1) continue;
				if (profile.GetBoolean(p + "HomeOfficeOnly") && !home_office) continue;
				list.Add(p);
			}
			return list;
		}

		internal static string FindStrategy(ProdProfile profile, string state, string tag)
		{
			string prefix = StrategyPrefix(profile, state);
			for (int i = 0; ; i++) {
				string p = prefix + "IndexStrategy(" + i.ToString() + ").";
				if (!profile.Exists(p + "Root")) break;
				if (string.Compare(profile.GetString(p + "StrategyTag"), tag, true) == 0) return p;
			}
			throw new ArgumentException("EIACalc: no strategy " + tag);
		}

		internal static bool NoDeclared(ProdProfile profile, string state)
		{
			return profile.Exists("State(DR).Root") && profile.GetInt32("State(DR)." + state) == 0;
		}

		internal static string KeySuffix(ProdProfile profile, string p, string key)
		{
			string field = profile.GetString(p + "KeyRateField");
			string rate = TextForm.SetPercent(profile.GetDecimal(p + "Equity(Illustrated)." + field), profile.GetInt32(p + "KeyRatePrecision"));
			return profile.GetString(p + key).Replace("$Rate", rate);
		}
		#endregion profile

		#region GetInfo
		private void GetInfo(ProdProfile profile, Packet option, Packet output)
		{
			string state = option.GetString("PropStateCode");
			output["BonusPremium"] = profile.GetDecimal("Bonus().Percent");
			output["SurrYears"] = ParseList(profile.GetString("Surrender().Schedule")).Length;
			output["GRate"] = profile.GetDecimal("Declared().Equity(Guaranteed).Rate");
			output["IRate"] = profile.GetDecimal("Declared().Equity(Illustrated).Rate");
			int k = 0;
			if (!NoDeclared(profile, state)) {
				Packet dr = new Packet();
				dr["StrategyTag"] = "FR";
				dr["GroupName"] = "Declared Rate";
				dr["KeyFeatureCaption"] = "Declared|Rate";
				dr["GridGroup"] = "0";
				dr["KeyRate"] = TextForm.SetPercent(profile.GetDecimal("Declared().Equity(Illustrated).Rate"), 2);
				dr["KeyFeatureText"] = string.Empty;
				output["Strategy", k++] = dr;
			}
			foreach (string p in ListQuoted(profile, state, option.GetBoolean("HomeOffice"))) {
				Packet s = new Packet();
				string field = profile.GetString(p + "KeyRateField");
				s["StrategyTag"] = profile.GetString(p + "StrategyTag");
				s["GroupName"] = profile.GetString(p + "GroupName");
				s["KeyFeatureCaption"] = profile.GetString(p + "KeyFeatureCaption");
				s["GridGroup"] = profile.GetString(p + "GridGroup");
				s["KeyRate"] = TextForm.SetPercent(profile.GetDecimal(p + "Equity(Illustrated)." + field), profile.GetInt32(p + "KeyRatePrecision"));
				s["KeyFeatureText"] = KeySuffix(profile, p, "KeyFeatureText");
				output["Strategy", k++] = s;
			}
		}
		#endregion GetInfo

		#region StrategyAnalysis
		// One packet per quoted strategy: its illustrated crediting over one pass of the index history.
		private void StrategyAnalysis(ProdProfile profile, Packet data_in, Packet data_out)
		{
			string state = data_in.GetString("PropStateCode");
			ArrayList list = new ArrayList();
			if (!NoDeclared(profile, state)) {
				decimal rate = profile.GetDecimal("Declared().Equity(Illustrated).Rate");
				list.Add(Analysis("FR", "Declared Rate Strategy", string.Empty, new decimal[] { rate }, 0));
			}
			foreach (string p in ListQuoted(profile, state, data_in.GetBoolean("HomeOffice"))) {
				Sleeve s = new Sleeve(profile, p, 0);
				int n = s.History.Length * s.Ill.Term;
				decimal[] rates = new decimal[n / s.Ill.Term];
				decimal h = 0;
				for (int y = 0; y < n; y++) {
					h = (1 + h / 100) * (1 + s.History[y % s.History.Length] / 100) * 100 - 100;
					if ((y + 1) % s.Ill.Term == 0) {
						rates[y / s.Ill.Term] = s.Ill.Credit(h);
						h = 0;
					}
				}
				list.Add(Analysis(s.Tag, profile.GetString(p + "Name"), profile.GetString(p + "GroupName"), rates, s.Ill.Floor));
			}
			data_out.PushArrayList("DataStrategy", list);
		}

		private Packet Analysis(string tag, string name, string group, decimal[] rates, decimal floor)
		{
			Packet a = new Packet();
			double g = 1;
			decimal best = rates[0], worst = rates[0];
			int floors = 0;
			foreach (decimal r in rates) {
				g *= 1 + (double)r / 100;
				best = Math.Max(best, r);
				worst = Math.Min(worst, r);
				if (r == floor && tag != "FR") floors++;
			}
			a["StrategyTag"] = tag;
			a["TheName"] = name;
			a["GroupName"] = group;
			a["Periods"] = rates.Length;
			a["AverageRate"] = Math.Round((decimal)(Math.Pow(g, 1.0 / rates.Length) - 1) * 100, 2);
			a["BestRate"] = best;
			a["WorstRate"] = worst;
			a["FloorPeriods"] = floors;
			return a;
		}
		#endregion StrategyAnalysis

		#region Values
		private void Values(ProdProfile profile, Packet data_in, Packet data_out)
		{
			Model m = new Model(profile, data_in);
			Result ill = m.Run(false);
			Result guar = m.Run(true);
			data_out.Reset();
			data_out["Class"] = 1;
			data_out["NoDR"] = m.NoDR;
			data_out["AgeStart"] = m.AgeStart;
			data_out["AgeStop"] = data_in.GetInt32("AgeStop");
			data_out["AgeExpire"] = m.AgeExpire;
			data_out["GLapse"] = guar.Lapse;
			data_out["ILapse"] = ill.Lapse;
			data_out["GraphList"] = string.Empty;
			data_out["StrategyTotal"] = m.Sleeves.Length;
			for (int j = 0; j < m.Sleeves.Length; j++) {
				Sleeve s = m.Sleeves[j];
				Packet h = new Packet();
				h["StrategyTag"] = s.Tag;
				h["MethodType"] = profile.GetString(s.Prefix + "MethodType");
				h["GroupName"] = profile.GetString(s.Prefix + "GroupName");
				h["MethodName"] = profile.GetString(s.Prefix + "MethodName");
				h["KeyFeatureSuffix"] = KeySuffix(profile, s.Prefix, "KeyFeatureSuffix");
				h["FundDescription"] = profile.GetString(s.Prefix + "FundDescription");
				h["FundSuffix"] = profile.GetString(s.Prefix + "FundSuffix");
				h["FundIndex"] = profile.GetString(s.Prefix + "FundIndex");
				data_out["Strategy" + j.ToString()] = h;
				ill.Series("AI" + j + "P", data_out, ill.SP[j]);
				ill.Series("II" + j + "H", data_out, ill.SH[j]);
				ill.Series("II" + j + "R", data_out, ill.SR[j]);
				ill.Series("II" + j + "AV", data_out, ill.SAV[j]);
			}
			ill.Series("ADP", data_out, ill.DP);
			ill.Series("IDR", data_out, ill.DR);
			ill.Series("IDAV", data_out, ill.DAV);
			ill.Series("IW", data_out, ill.W);
			ill.Series("IRB", data_out, ill.RB);
			ill.Series("ICR", data_out, ill.RC);
			ill.Series("ITRV", data_out, ill.AV);
			ill.Series("ITSV", data_out, ill.SV);
			ill.Series("ITDB", data_out, ill.DB);
			guar.Series("GTRV", data_out, guar.AV);
			guar.Series("GTSV", data_out, guar.SV);
			guar.Series("GTDB", data_out, guar.DB);
			data_out["Debug"] = string.Empty;
			if (data_in.GetBoolean("Debug")) data_out["Debug"] = WriteDebug(m, ill, guar);
		}

		private string WriteDebug(Model m, Result ill, Result guar)
		{
			string path = Path.Combine(Path.GetTempPath(), "EIACalc.Debug.txt");
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("EIACalc " + m.Index + "  premium " + m.Premium + "  declared " + m.PercDR + "%  withdrawals " + m.WithType);
			sb.AppendLine("Age\tPrem\tBonus\tWith\tFee\tRider\tCharge\tBase\tSurr%\tAV\tSV\tDB\tG.AV\tG.SV");
			for (int i = m.AgeStart; i < m.AgeExpire; i++) {
				sb.AppendLine(string.Join("\t", new string[] { i.ToString(), ill.P[i].ToString(), ill.Bonus[i].ToString(), ill.W[i].ToString(),
					ill.Fee[i].ToString(), ill.RB[i].ToString(), ill.RC[i].ToString(), ill.BB[i].ToString(), ill.SC[i].ToString(),
					ill.AV[i].ToString(), ill.SV[i].ToString(), ill.DB[i].ToString(), guar.AV[i].ToString(), guar.SV[i].ToString() }));
			}
			File.WriteAllText(path, sb.ToString());
			return path;
		}
		#endregion Values

		#region Find
		// Goal seek over the Values model: the smallest premium, or the largest withdrawal, whose value at TargAge
		// (an attained-age row) reaches TargAmount on the chosen basis (FindBasis 0 guaranteed, 1 illustrated).
		private void Find(ProdProfile profile, Packet data_in, Packet data_out)
		{
			Model m = new Model(profile, data_in);
			int find_type = data_in.GetInt32("FindType");
			bool guar = data_in.GetInt32("FindBasis") == 0;
			int targ_type = data_in.GetInt32("TargType");
			int age = Math.Min(Math.Max(data_in.GetInt32("TargAge"), m.AgeStart), m.AgeExpire - 1);
			decimal target = data_in.GetDecimal("TargAmount");
			bool[] mark = new bool[100];
			for (int i = m.AgeStart; i < m.AgeExpire; i++) {
				if (find_type == 1 && m.MP[i] == -1) mark[i] = true;
				if (find_type == 2 && m.MW[i] == -1) mark[i] = true;
			}
			bool down = (find_type == 2);
			decimal lo = 0, hi = 100000000;
			decimal x;
			if (Reaches(m, guar, find_type, mark, 0, age, targ_type, target) == !down) {
				x = 0;
			}
			else if (Reaches(m, guar, find_type, mark, hi, age, targ_type, target) == down) {
				x = hi;
			}
			else {
				// lo fails and hi reaches for premiums; lo reaches and hi fails for withdrawals
				while (hi - lo > 0.01m) {
					decimal mid = Math.Round((lo + hi) / 2, 2);
					if (mid == lo || mid == hi) break;
					if (Reaches(m, guar, find_type, mark, mid, age, targ_type, target)) {
						if (down) lo = mid;
						else hi = mid;
					}
					else {
						if (down) hi = mid;
						else lo = mid;
					}
				}
				x = down ? lo : hi;
			}
			switch (find_type) {
			case 0:
				data_out["Premium"] = x;
				break;
			case 1:
				for (int i = 0; i < 100; i++) data_out["MP", i] = mark[i] ? x : m.MP[i];
				break;
			case 2:
				for (int i = 0; i < 100; i++) data_out["MW", i] = mark[i] ? x : m.MW[i];
				break;
			}
		}

		private bool Reaches(Model m, bool guar, int find_type, bool[] mark, decimal x, int age, int targ_type, decimal target)
		{
			decimal prem = m.Premium;
			decimal[] mp = (decimal[])m.MP.Clone();
			decimal[] mw = (decimal[])m.MW.Clone();
			if (find_type == 0) m.Premium = x;
			for (int i = 0; i < 100; i++) {
				if (mark[i] && find_type == 1) m.MP[i] = x;
				if (mark[i] && find_type == 2) m.MW[i] = x;
			}
			Result r = m.Run(guar);
			m.Premium = prem;
			m.MP = mp;
			m.MW = mw;
			decimal v = (targ_type == 1) ? r.SV[age] : (targ_type == 2) ? r.DB[age] : r.AV[age];
			return v >= target;
		}
		#endregion Find
	}

	/// <summary>Crediting parameters of one basis of a strategy: Equity(Illustrated) or Equity(Guaranteed).</summary>
	internal class Crediting
	{
		public string Method;
		public decimal Cap, Part, Spread, Floor, Trigger;
		public int Term;

		public Crediting(ProdProfile profile, string p, string basis)
		{
			string e = p + "Equity(" + basis + ").";
			Method = profile.GetString(p + "MethodType");
			Cap = profile.GetDecimal(e + "Cap");
			Part = profile.GetDecimal(e + "Part");
			if (Part == 0) Part = 100;
			Spread = profile.GetDecimal(e + "Spread");
			Floor = profile.GetDecimal(e + "Floor");
			Trigger = profile.GetDecimal(e + "Trigger");
			Term = Math.Max(1, profile.GetInt32(e + "Term"));
		}

		// Credited percent for an index change h (percent) over the term. Cap 0 means uncapped.
		public decimal Credit(decimal h)
		{
			if (string.Compare(Method, "TRG", true) == 0) return (h >= 0) ? Trigger : Floor;
			decimal r = Math.Round(Part * h / 100 - Spread, 4);
			if (Cap > 0 && r > Cap) r = Cap;
			if (r < Floor) r = Floor;
			return r;
		}
	}

	/// <summary>One indexed strategy chosen in DataIn, with its share of each premium.</summary>
	internal class Sleeve
	{
		public string Tag, Prefix;
		public decimal Percent;
		public Crediting Ill, Guar;
		public decimal[] History;

		public Sleeve(ProdProfile profile, string p, decimal percent)
		{
			Prefix = p;
			Tag = profile.GetString(p + "StrategyTag");
			Percent = percent;
			Ill = new Crediting(profile, p, "Illustrated");
			Guar = new Crediting(profile, p, "Guaranteed");
			History = EIACalc.ParseList(profile.GetString("Fund(" + profile.GetString(p + "FundType") + ").History"));
			if (History.Length == 0) History = new decimal[] { 0 };
		}
	}

	/// <summary>Per-age series of one run, 100 slots indexed by attained age.</summary>
	internal class Result
	{
		public decimal[] P = new decimal[100], Bonus = new decimal[100], DP = new decimal[100], DR = new decimal[100], DAV = new decimal[100];
		public decimal[] W = new decimal[100], Fee = new decimal[100], RB = new decimal[100], RC = new decimal[100], BB = new decimal[100];
		public decimal[] SC = new decimal[100], AV = new decimal[100], SV = new decimal[100], DB = new decimal[100];
		public decimal[][] SP, SH, SR, SAV;
		public int Lapse;

		public Result(int n)
		{
			SP = new decimal[n][]; SH = new decimal[n][]; SR = new decimal[n][]; SAV = new decimal[n][];
			for (int j = 0; j < n; j++) {
				SP[j] = new decimal[100]; SH[j] = new decimal[100]; SR[j] = new decimal[100]; SAV[j] = new decimal[100];
			}
		}

		public void Series(string key, Packet data_out, decimal[] s)
		{
			for (int i = 0; i < 100; i++) data_out[key, i] = s[i];
		}
	}

	/// <summary>The contract as the profile and DataIn describe it, run year by year on either basis.</summary>
	internal class Model
	{
		static readonly int[] ModeFreq = { 1, 2, 4, 12 };
		// IRS Uniform Lifetime Table divisors from age 72; required distributions begin at 73.
		static readonly decimal[] RmdDivisor = { 27.4m, 26.5m, 25.5m, 24.6m, 23.7m, 22.9m, 22.0m, 21.1m, 20.2m, 19.4m, 18.5m, 17.7m, 16.8m, 16.0m,
			15.2m, 14.4m, 13.7m, 12.9m, 12.2m, 11.5m, 10.8m, 10.1m, 9.5m, 8.9m, 8.4m, 7.8m, 7.3m, 6.8m, 6.4m };
		const int RmdAge = 73;

		public string Index, WithType;
		public int AgeStart, AgeExpire, Type, FreqPrem, FreqWith;
		public decimal Premium, PercDR, DRGuar, DRIll, FeeRate, FreePct, BonusPct, MgsvPct, MgsvRate;
		public decimal[] MP = new decimal[100], MW = new decimal[100], Surr, Vest;
		public int BonusYears;
		public bool NoDR, DeathPrem;
		public Sleeve[] Sleeves;
		// income rider
		public bool HasRider;
		public int RiderAge, RollUpYears;
		public decimal RiderCharge, RollUp, BaseBonus, Payout;

		public Model(ProdProfile profile, Packet data_in)
		{
			string state = data_in.GetString("PropStateCode");
			Index = profile.GetString("Index");
			AgeStart = data_in.GetInt32("AgeStart");
			AgeExpire = Math.Min(100, data_in.GetInt32("AgeExpire"));
			Type = data_in.GetInt32("Type");
			Premium = data_in.GetDecimal("Premium");
			FreqPrem = ModeFreq[Math.Min(3, Math.Max(0, data_in.GetInt32("ModePrem")))];
			FreqWith = ModeFreq[Math.Min(3, Math.Max(0, data_in.GetInt32("ModeWith")))];
			WithType = data_in.GetString("WithType");
			for (int i = AgeStart; i < AgeExpire; i++) {
				if (data_in.TestArray("MP")) MP[i] = data_in.GetDecimal("MP", i);
				if (data_in.TestArray("MW")) MW[i] = data_in.GetDecimal("MW", i);
			}
			FeeRate = data_in.GetBoolean("HasFeeRate") ? data_in.GetDecimal("FeeRate") : 0;

			NoDR = EIACalc.NoDeclared(profile, state);
			PercDR = NoDR ? 0 : data_in.GetDecimal("PercDeclared");
			DRGuar = profile.GetDecimal("Declared().Equity(Guaranteed).Rate");
			DRIll = profile.GetDecimal("Declared().Equity(Illustrated).Rate");
			int n = data_in.TestArray("PercIndexed") ? data_in.SizeArray("PercIndexed") : 0;
			Sleeves = new Sleeve[n];
			for (int j = 0; j < n; j++) {
				string tag = data_in.GetPacket("StratIndexed", j).GetString("StrategyTag");
				Sleeves[j] = new Sleeve(profile, EIACalc.FindStrategy(profile, state, tag), data_in.GetDecimal("PercIndexed", j));
			}

			Surr = EIACalc.ParseList(profile.GetString("Surrender().Schedule"));
			FreePct = profile.GetDecimal("Surrender().FreePercent");
			BonusPct = profile.GetDecimal("Bonus().Percent");
			BonusYears = profile.GetInt32("Bonus().Years");
			Vest = EIACalc.ParseList(profile.GetString("Bonus().Vesting"));
			MgsvPct = profile.GetDecimal("Guarantee().Percent");
			MgsvRate = profile.GetDecimal("Guarantee().Rate");
			DeathPrem = profile.GetBoolean("Death().ReturnPremium");

			if (data_in.GetInt32("IncomeMode") == 1) RiderSetup(profile, data_in);
		}

		private void RiderSetup(ProdProfile profile, Packet data_in)
		{
			string code = data_in.GetString("LIBRCode");
			string prefix = null;
			if (profile.Exists("LIBR().Root")) {
				prefix = "LIBR().";
			}
			else {
				for (int k = 1; profile.Exists("LIBR(" + k + ").Root"); k++) {
					if (string.Compare(profile.GetString("LIBR(" + k + ").Code"), code, true) == 0) prefix = "LIBR(" + k + ").";
				}
			}
			if (prefix == null) return;
			HasRider = true;
			RiderAge = data_in.GetBoolean("LIBRNow") ? AgeStart : data_in.GetInt32("LIBRAge");
			RiderCharge = profile.GetDecimal(prefix + "Charge");
			RollUp = profile.GetDecimal(prefix + "RollUp");
			RollUpYears = profile.GetInt32(prefix + "RollUpYears");
			BaseBonus = profile.GetDecimal(prefix + "BaseBonus");
			string option = data_in.GetString("LIBROption");
			if (option.Length == 0 && data_in.TestArray("LIBROption")) option = data_in.GetString("LIBROption", 0);
			// Joint income is set by the younger life at the start of income.
			int age = RiderAge;
			string bands = profile.GetString(prefix + "PayoutSingle");
			if (option == "LifeOwnerSpouse") {
				bands = profile.GetString(prefix + "PayoutJoint");
				age = Math.Min(age, data_in.GetInt32("LIBRSpouseAge") + RiderAge - AgeStart);
			}
			foreach (string band in bands.Split(',')) {
				string[] pair = band.Split(':');
				if (pair.Length == 2 && int.Parse(pair[0]) <= age) Payout = decimal.Parse(pair[1], CultureInfo.InvariantCulture);
			}
		}

		private static decimal Money(decimal x)
		{
			return Math.Round(x, 2, MidpointRounding.AwayFromZero);
		}

		// Takes amount out of the declared and indexed values in proportion to each.
		private static void Deduct(ref decimal dr, decimal[] sv, decimal amount)
		{
			decimal total = dr;
			foreach (decimal v in sv) total += v;
			if (total <= 0 || amount <= 0) return;
			decimal f = Math.Max(0, 1 - amount / total);
			dr = Money(dr * f);
			for (int j = 0; j < sv.Length; j++) sv[j] = Money(sv[j] * f);
		}

		public Result Run(bool guar)
		{
			int n = Sleeves.Length;
			Result r = new Result(n);
			decimal dr = 0;
			decimal[] sv = new decimal[n];
			decimal[] term = new decimal[n];
			decimal paid = 0, taken = 0, bonus_sum = 0, mgsv = 0, base_sum = 0, roll_basis = 0, av_prior = 0;
			bool lapsed = false;
			for (int i = AgeStart; i < AgeExpire; i++) {
				int y = i - AgeStart;
				bool income = HasRider && i >= RiderAge;
				// premiums and bonus at the start of the year
				decimal prem = lapsed ? 0 : Money(((y == 0) ? Premium : 0) + MP[i] * FreqPrem);
				decimal bonus = (y < BonusYears) ? Money(prem * BonusPct / 100) : 0;
				paid += prem;
				bonus_sum += bonus;
				r.P[i] = prem;
				r.Bonus[i] = bonus;
				r.DP[i] = Money(prem * PercDR / 100);
				dr += Money((prem + bonus) * PercDR / 100);
				for (int j = 0; j < n; j++) {
					r.SP[j][i] = Money(prem * Sleeves[j].Percent / 100);
					sv[j] += Money((prem + bonus) * Sleeves[j].Percent / 100);
				}
				// the benefit base takes the premiums paid before income starts, and the first year's also when it starts at once
				if (HasRider && (!income || y == 0)) {
					base_sum += Money(prem * (1 + BaseBonus / 100));
					roll_basis += Money(prem * (1 + BaseBonus / 100));
				}
				decimal av_start = dr;
				foreach (decimal v in sv) av_start += v;
				decimal free = Money(av_start * FreePct / 100);
				// crediting at the end of the year (indexed strategies at the end of their term)
				decimal rate = NoDR ? 0 : (guar ? DRGuar : DRIll);
				decimal interest = Money(dr * rate / 100);
				dr += interest;
				r.DR[i] = rate;
				for (int j = 0; j < n; j++) {
					Sleeve s = Sleeves[j];
					decimal h = guar ? 0 : s.History[y % s.History.Length];
					term[j] = Math.Round((1 + term[j] / 100) * (1 + h / 100) * 100 - 100, 4);
					decimal credit = 0;
					if ((y + 1) % s.Ill.Term == 0) {
						credit = guar ? s.Guar.Floor : s.Ill.Credit(term[j]);
						term[j] = 0;
					}
					decimal c = Money(sv[j] * credit / 100);
					sv[j] += c;
					interest += c;
					r.SH[j][i] = h;
					r.SR[j][i] = credit;
				}
				decimal av = dr;
				foreach (decimal v in sv) av += v;
				// rider charge on the benefit base, and the advisory fee on the value
				decimal bb = HasRider ? base_sum : 0;
				decimal charge = (HasRider && av > 0) ? Math.Min(av, Money(bb * RiderCharge / 100)) : 0;
				Deduct(ref dr, sv, charge);
				av -= charge;
				decimal fee = Math.Min(av, Money(av * FeeRate / 100));
				Deduct(ref dr, sv, fee);
				av -= fee;
				// withdrawals asked for, by type, and the rider's lifetime income
				decimal want = 0;
				bool charge_free = false;
				switch (WithType) {
				case "Amount":
					if (MW[i] > 0) want = MW[i] * FreqWith;
					break;
				case "Rate":
					if (MW[i] > 0) want = av * MW[i] / 100;
					break;
				case "Interest":
					if (MW[i] != 0) want = interest;
					break;
				case "Free":
					if (MW[i] != 0) want = free;
					break;
				case "RMD":
					if (MW[i] != 0 && Type == 1 && i >= RmdAge) {
						want = ((y == 0) ? av_start : av_prior) / RmdDivisor[Math.Min(i - 72, RmdDivisor.Length - 1)];
						charge_free = true;
					}
					break;
				}
				decimal w = Math.Min(av, Money(want));
				decimal benefit = income ? Money(bb * Payout / 100) : 0;
				decimal from_av = Math.Min(av - w, benefit);
				// what exceeds the free amount pays the surrender charge of the contract year
				decimal pct = (y < Surr.Length) ? Surr[y] : 0;
				decimal excess = charge_free ? 0 : Math.Max(0, w - Math.Max(0, free - from_av));
				decimal sc = Math.Min(av - w - from_av, Money(excess * pct / 100));
				if (HasRider && w > 0 && av > 0) {
					// withdrawals beside the rider income reduce the benefit base in proportion
					base_sum = Money(base_sum * Math.Max(0, 1 - (w + sc) / av));
					roll_basis = Money(roll_basis * Math.Max(0, 1 - (w + sc) / av));
				}
				Deduct(ref dr, sv, w + from_av + sc);
				av = dr;
				foreach (decimal v in sv) av += v;
				taken += w + from_av + sc + fee;
				// roll-up of the benefit base until income starts
				if (HasRider && !income && y < RollUpYears) base_sum += Money(roll_basis * RollUp / 100);
				r.W[i] = w + fee;
				r.Fee[i] = fee;
				r.RB[i] = benefit;
				r.RC[i] = charge;
				r.BB[i] = HasRider ? base_sum : 0;
				r.SC[i] = pct;
				r.DAV[i] = dr;
				for (int j = 0; j < n; j++) r.SAV[j][i] = sv[j];
				r.AV[i] = av;
				// surrender value: charge and unvested bonus off, never below the minimum guaranteed value
				decimal vest = (y < Vest.Length) ? Vest[y] : 100;
				mgsv = Math.Max(0, Money(mgsv * (1 + MgsvRate / 100) + prem * MgsvPct / 100 - w - from_av - sc - fee));
				decimal surr = Money(av * (1 - pct / 100) - bonus_sum * (100 - vest) / 100);
				r.SV[i] = (av > 0) ? Math.Max(0, Math.Max(surr, Math.Min(mgsv, av))) : 0;
				decimal db = av;
				if (DeathPrem && av > 0) db = Math.Max(db, paid - taken);
				r.DB[i] = db;
				av_prior = av;
				if (av <= 0 && paid > 0 && !lapsed) {
					lapsed = true;
					r.Lapse = i;
				}
			}
			return r;
		}
	}
}
