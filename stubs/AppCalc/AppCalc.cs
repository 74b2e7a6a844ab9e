// Replacement of the maker's e-application engine AppCalc, loaded by the form through ProdCalcLoad.
// "GetTaxList": the tax types the FireLight tax drop offers, screened by the product's Type()
// section. "GetParameters": the launch address and the fields posted to the e-application
// service. That service is a server that can't be had here: its address is a setting, AppUrl in
// AppCalc.Init beside this dll.
using System;
using System.IO;
using Library;

namespace AppCalc
{
	public class AppCalc : IProdCalc
	{
		// Code, display name, type (0 non-qualified, 1 qualified).
		private static readonly string[,] TaxTypes = new string[,] {
			{ "NQ", "Non-Qualified", "0" },
			{ "IRA", "Traditional IRA", "1" },
			{ "ROTH", "Roth IRA", "1" },
			{ "SEP", "SEP IRA", "1" },
			{ "TSA", "403(b) TSA Transfer", "1" },
			{ "INHIRA", "Inherited IRA", "1" },
		};

		public void Invoke ( ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, string action )
		{
			switch ( action ) {
				case "GetTaxList":
					GetTaxList( profile, data_out );
					break;
				case "GetParameters":
					GetParameters( profile, data_person, data_in.GetPacket( "DataIn" ), data_out );
					break;
				default:
					throw new ArgumentException( "AppCalc does not know the action " + action );
				}
		}

		private static void GetTaxList ( ProdProfile profile, Packet list )
		{
			// A product without a Type() section takes both kinds of money.
			bool[] allow = new bool[] { true, true };
			if ( profile.Exists( "Type().Root" ) ) {
				allow[0] = profile.GetInt32( "Type().NonQualified" ) == 1;
				allow[1] = profile.GetInt32( "Type().Qualified" ) == 1;
				}

			int n = 0;
			for ( int i = 0; i < TaxTypes.GetLength( 0 ); i++ ) {
				int type = Int32.Parse( TaxTypes[i, 2] );
				if ( allow[type] ) {
					Packet item = new Packet();
					item["Code"] = TaxTypes[i, 0];
					item["Name"] = TaxTypes[i, 1];
					item["Type"] = type;
					list["TaxList", n++] = item;
					}
				}
		}

		private static void GetParameters ( ProdProfile profile, Packet person, Packet data_in, Packet output )
		{
			InitFile setting = new InitFile();
			setting.FileLoad( Path.Combine( Path.GetDirectoryName( typeof( AppCalc ).Assembly.Location ), "AppCalc.Init" ) );

			// The application is opened for the owner when the owner page is filled, else for the
			// client.
			string prefix = data_in.GetBoolean( "HasOwner" ) ? "Owner" : "Client";
			Packet source = data_in.GetBoolean( "HasOwner" ) ? data_in : person;

			Packet data = new Packet();
			data["ProductCode"] = profile.GetString( "Index" );
			data["ProductName"] = profile.GetString( "Name" ).Replace( "[SM]", String.Empty );
			data["FormNumber"] = profile.GetString( "FileApp" );
			data["Jurisdiction"] = data_in.GetString( "PropStateCode" );
			data["AgentNumber"] = person.GetString( "AgentNumber" );
			data["AgentName"] = person.GetString( "AgentName" );
			data["AgentLicense"] = person.GetString( "AgentLicense" );
			data["OwnerFirstName"] = source.GetString( prefix + "NameFirst" );
			data["OwnerLastName"] = source.GetString( prefix + "NameLast" );
			data["OwnerState"] = source.GetString( prefix + "StateCode" );
			data["OwnerAge"] = source.GetInt32( prefix + "Age" ).ToString();
			data["OwnerGender"] = source.GetInt32( prefix + "Sex" ) == 0 ? "M" : "F";
			if ( source.TestValue( prefix + "DOB" ) ) {
				data["OwnerDOB"] = source.GetDateTime( prefix + "DOB" ).ToString( "yyyy-MM-dd" );
				}
			data["TaxQualification"] = data_in.GetString( "TaxCode" );
			data["InitialPremium"] = data_in.GetDecimal( "Premium" ).ToString( "0.00" );

			// One allocation field per indexed strategy with money in it, plus the declared rate.
			data["AllocationFR"] = data_in.GetDecimal( "PercDeclared" ).ToString( "0.##" );
			int n = data_in.SizeArray( "StratIndexed" );
			for ( int i = 0; i < n; i++ ) {
				Packet strat = data_in.GetPacket( "StratIndexed", i );
				if ( strat.GetDecimal( "Percent" ) > 0m ) {
					data["Allocation" + strat.GetString( "StrategyTag" )] = strat.GetDecimal( "Percent" ).ToString( "0.##" );
					}
				}
			if ( data_in.GetInt32( "IncomeMode" ) == 1 ) {
				data["RiderCode"] = data_in.GetString( "LIBRCode" );
				}

			output["AppUrl"] = setting.GetString( "AppUrl" );
			output["AppData"] = data;
		}
	}
}
