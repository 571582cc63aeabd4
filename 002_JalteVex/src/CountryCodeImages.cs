/*
 * Keeps a fixed lookup table from three-letter city codes to image ID strings for online images.
 * The constructor fills the table once per instance, and getOnlineImage reads from it by exact
 * key. A caller can build one instance and query it as often as needed, because nothing changes
 * the table after construction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//Utility script that converts a city's 3 letter code to an online ID associated with an image online
public class CountryCodeImages {

	/// <summary>
	/// The default string comparer makes lookups case-sensitive, so "LON" is found but "lon" or "
	/// LON" is not. The table is private and only the constructor writes to it, so every instance
	/// holds the same contents.
	/// </summary>
	private IDictionary<string, string> landcodeToOnlineImage = new Dictionary<string, string>();

	/// <summary>
	/// Initializes a new instance of the <see cref="CountryCodeImages"/> class.
	/// And sets up the initial links between city codes and online image ID's.
	/// abr : online image id
	/// </summary>
	public CountryCodeImages(){
		// The 72 assignments below use the indexer rather than Add, so a key written twice would
		// keep the later value instead of throwing. Order does not matter for lookups, which is
		// why the last few entries can sit outside the alphabetical run. Each value is a
		// 36-character string in the 8-4-4-4-12 GUID layout, stored and returned as plain text and
		// never parsed into a Guid.
		landcodeToOnlineImage["AES"] = "D0B6ACE6-4BA5-4B22-8011-ACE1B012EDFE";
		landcodeToOnlineImage["ALA"] = "24A5E43F-8697-4D7D-9ED6-508A2D85B8A8";
		landcodeToOnlineImage["AMS"] = "8F2AEFA7-55B4-4ABC-BCAC-E10E6252B77E";
		landcodeToOnlineImage["ATH"] = "A1FAAC72-92A0-41AB-998A-60241D9EAC05";
		landcodeToOnlineImage["ATL"] = "19C28B57-46CD-460B-B0EB-C909B152452E";
		landcodeToOnlineImage["AUA"] = "239E614E-37ED-4CEE-9CC3-C5316CA02709";
		landcodeToOnlineImage["AUH"] = "F87C8C89-682A-42FE-ADB0-2B9D233E1865";
		landcodeToOnlineImage["BAH"] = "F1B8C3F8-B26F-41FA-9C70-CD4BC6FD0BCB";
		landcodeToOnlineImage["BER"] = "5237D0F4-D2B4-4523-9CEE-7FA48C8FD1F2";
		landcodeToOnlineImage["BJS"] = "82FE8651-2280-4E5C-A6DB-9F90F52BDDD5";
		landcodeToOnlineImage["BKK"] = "D084B50A-4A13-4CA2-8E49-2FB700044793";
		landcodeToOnlineImage["BUD"] = "69972AB3-80B6-49A0-B049-9A884A4227F7";
		landcodeToOnlineImage["BUH"] = "743A76A2-2564-46CC-82E3-9B155D13EE9B";
		landcodeToOnlineImage["CPH"] = "EE9242F7-34AE-4ADB-BCD7-3D17C89E073B";
		landcodeToOnlineImage["CPT"] = "6A4B4F47-2261-4B6B-B12C-796CDE38219B";
		landcodeToOnlineImage["CUR"] = "CEB3FEE4-7B10-41A5-9DC4-53632A447FD3";
		landcodeToOnlineImage["DEL"] = "3DA7F83D-CA6E-418D-BB6C-666E22318E57";
		landcodeToOnlineImage["DMM"] = "AE2D9BAF-6311-4701-B8CD-8AA49B9FD68D";
		landcodeToOnlineImage["DOH"] = "ADEBF867-6E72-4A9D-9616-0EA9C6AC9711";
		landcodeToOnlineImage["DTT"] = "F6075C9A-3D54-45EA-B205-A647493A1747";
		landcodeToOnlineImage["DXB"] = "562C013A-3A61-4744-90EE-EE6E344D5B1F";
		landcodeToOnlineImage["FUK"] = "420B00F4-4220-4E24-8954-B0CCD9147657";
		landcodeToOnlineImage["GVA"] = "063230DE-A64E-48EA-BF33-B671E4CA8F7E";
		landcodeToOnlineImage["HAV"] = "AC2B6417-3E2F-4A23-B7F4-4FC3C0729550";
		landcodeToOnlineImage["HEL"] = "2A1288B0-2BDA-45B0-AD88-7A71DFFF729C";
		landcodeToOnlineImage["HKG"] = "6568CC16-0C9C-434D-BFDA-CE0717F89568";
		landcodeToOnlineImage["HOU"] = "865D965B-58B7-401B-BC49-C3893E4A781B";
		landcodeToOnlineImage["IEV"] = "EE7FB90F-4ECE-496A-8F96-9E444FDF0A0A";
		landcodeToOnlineImage["JKT"] = "56615FC9-EF7D-48D3-ACA9-21552A2DF36F";
		landcodeToOnlineImage["JNB"] = "2DDF5037-66A8-40B7-93F0-EC80CDD98FBD";
		landcodeToOnlineImage["JRO"] = "EB15160F-510A-414C-9995-648BBC469845";
		landcodeToOnlineImage["KAN"] = "F1BF6843-3467-4CB0-BF60-00D91E6F8747";
		landcodeToOnlineImage["KUL"] = "B0EA85EF-4C67-488D-8B65-BBB5EC9500BE";
		landcodeToOnlineImage["KWI"] = "31443255-7DC8-4470-A70D-5832F712C041";
		landcodeToOnlineImage["LAX"] = "63EC829A-84E7-4522-AE70-FC1B37CD0C95";
		landcodeToOnlineImage["LIM"] = "01DD1BAB-FDC1-4D7A-8367-B5C747042593";
		landcodeToOnlineImage["LIS"] = "681B4383-C790-42C3-954E-D58A1207F807";
		landcodeToOnlineImage["LON"] = "48B2C363-BBB8-44C0-B63E-1486697DC604";
		landcodeToOnlineImage["LOS"] = "F829EDEB-E560-4EDF-97C7-32F4F9318F42";
		landcodeToOnlineImage["MAD"] = "6271EC04-5B5A-4F7A-8BBD-EF8C9019F659";
		landcodeToOnlineImage["MEX"] = "A5ADC7EF-C619-4C06-A439-6F829BE3AB11";
		landcodeToOnlineImage["MNL"] = "C681094E-D3AF-4CBF-AB59-6A3BCDF3D4B1";
		landcodeToOnlineImage["MOW"] = "17AC7D33-ED85-4BA8-9287-B76665FBA403";
		landcodeToOnlineImage["NBO"] = "A5200214-D3C9-4A93-A38C-65B74A740907";
		landcodeToOnlineImage["NYC"] = "3C8BF199-6742-4B9D-9510-481C97B85EF9";
		landcodeToOnlineImage["OSL"] = "6A60A513-6362-4A6A-A145-2C48C7801756";
		landcodeToOnlineImage["PAR"] = "95F349E1-8ABB-402C-9250-0F695002FCC4";
		landcodeToOnlineImage["PTY"] = "F442D9AC-F647-40B1-A275-201C0EDCBAAB";
		landcodeToOnlineImage["RIO"] = "CDF66E2A-F1EE-4280-A4D5-1C060E962FD5";
		landcodeToOnlineImage["ROM"] = "339075C1-EB0D-4F48-8D6C-5DBC159FAED0";
		landcodeToOnlineImage["SAO"] = "38B4E51E-E480-47D1-BB73-A57491DD143C";
		landcodeToOnlineImage["SEL"] = "1CF358F1-F481-409E-9652-DAE0060C85E8";
		landcodeToOnlineImage["SFO"] = "E9872DD4-4587-407F-A13F-81A6B5FC2410";
		landcodeToOnlineImage["SIN"] = "0B302A80-586F-4AEB-85E2-EE0F9C81E476";
		landcodeToOnlineImage["STO"] = "14B3CB3C-60F2-482E-B870-17A2BCCF2A83";
		landcodeToOnlineImage["SYD"] = "E1482F5E-C3EF-43FC-951E-33FF33333D61";
		landcodeToOnlineImage["TLV"] = "28C716A6-EE22-45CA-AF10-BAC8F02A3324";
		landcodeToOnlineImage["TPE"] = "2CC0B1E6-1030-4A83-9399-AE1469E818D2";
		landcodeToOnlineImage["TYO"] = "FB0BDB7F-C67A-4AFB-95A5-9052A617C40C";
		landcodeToOnlineImage["UIO"] = "6DB1819F-D429-4CEF-8C44-76E04E3712C2";
		landcodeToOnlineImage["VIE"] = "9EC050BA-CC7E-40B5-8879-FBE430E5CA5D";
		landcodeToOnlineImage["WAS"] = "360B83D2-246F-4B6B-B3CA-E8DF74673A4B";
		landcodeToOnlineImage["WAW"] = "F7751981-BB0F-40BE-8E5F-DA28366A03B4";
		landcodeToOnlineImage["YMQ"] = "B8C35EF4-BCE2-452D-9C78-B2AD021AB0D4";
		landcodeToOnlineImage["YTO"] = "5450DEDF-F13F-4F68-A288-D46BAC564B45";
		landcodeToOnlineImage["YVR"] = "DBEA6EE8-D851-4A97-9CC9-6EA954901C1A";
		landcodeToOnlineImage["ACC"] = "7B01DBF7-11EA-42B9-AD30-DAED578D3744";
		landcodeToOnlineImage["ZUR"] = "15CA5397-026A-41AA-A820-FEFDCCBF4F2C";
		landcodeToOnlineImage["SHI"] = "C1952C78-345B-4592-AE36-327DA454A618";
		landcodeToOnlineImage["SAN"] = "C5D29CB3-ADF0-4F13-87A8-1349EAC282AE";
		landcodeToOnlineImage["GNH"] = "22C62400-B6AC-4BAB-8D21-79E5B3CC9D86";
		// Adding a city means another line in this constructor with a unique three-letter key,
		// since getOnlineImage can only return codes written here.
		landcodeToOnlineImage["DPS"] = "10A65985-5F09-481A-85EF-E6C9856BA3A1";
	}

	/// <summary>
	/// Gets the online image.
	/// This returns the online image ID according to a city code.
	/// </summary>
	/// <returns>The online image.</returns>
	/// <param name="countryCode">Country code.</param>
	public string getOnlineImage(string countryCode){
		// Uses the dictionary indexer, which throws KeyNotFoundException for a code not in the
		// table and ArgumentNullException for a null code, rather than returning null or an empty
		// string. For example, "AMS" returns its mapped ID while "XYZ" throws, so callers that may
		// pass other codes need to check first or catch the exception. The parameter is named
		// countryCode but is matched against the same three-letter keys the constructor adds.
		return landcodeToOnlineImage [countryCode];
	}
}
