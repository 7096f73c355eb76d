/*
 * Converts loosely typed field values and strings to numbers, dates and times, and on empty or
 * unparsable input returns fixed defaults instead of throwing. It also builds company-scoped SQL
 * for shift, stop-cause and workstation lookups. Queries run through GetDataTable and inserts
 * through AddParams and InsertTable, all filtered by the shared Companyid. Some helpers chain:
 * FieldToInt rounds through FieldToFloat, and StrToTimeSpan goes through StrToDateTime. The shift
 * check compares the time from GetDateTime with each shift row's start and end.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;

public partial class GlbLibSrv
{
	public string GetTusName(int KeyValue)
	{
		// Key codes 112–120, 13, 27 and 37–40 map to display text, with codes 114–120 taking their
		// text from Tus fields; any other code yields an empty string.
		switch(KeyValue)
		{
			case (112): return "F1";
			case (113): return "F2";
			case (114): return Tus.Ustf5;
			case (115): return Tus.Usf5;
			case (116): return Tus.Usf6;
			case (117): return Tus.Usf7;
			case (118): return Tus.Usf8;
			case (119): return Tus.Usf9;
			case (120): return Tus.Usf10;
			case (13): return "Enter";
			case (27): return "Esc";
			case (37): return "Left";
			case (38): return "Up";
			case (39): return "Right";
			case (40): return "Down";
			default:  return "";
		}
	} 
	public double FieldToFloat(object dt)
	{
		try
		{

			// Null input throws on ToString and lands in the catch, so null, empty and unparsable
			// values all give 0; parsing follows the current culture.
			if (dt.ToString()=="") {return 0;}
				else {return Convert.ToDouble(dt.ToString());}
		}
		catch 
		{return 0;}
	}
	public DateTime FieldToDateTime(object dt)
	{
		try
		{
			// Empty, null and unparsable input all return the same placeholder date that TarihBos
			// returns, so callers can compare against it.
			if (dt.ToString()=="")
				return DateTime.Parse("01.01.1900 00:00");
			else
				return DateTime.Parse(dt.ToString());
		}
		catch
		{
			return DateTime.Parse("01.01.1900 00:00");
		}
	}	

	public DateTime TarihBos()
	{
return DateTime.Parse("01.01.1900 00:00");
}
		public int FieldToInt(object dt)
		{
			try
			{
				double v = FieldToFloat(dt);
				// Formatting with "0" rounds to a whole number first, so 2.6 becomes "3". A value
				// outside the int range throws in Convert.ToInt32 and returns 0.
				return Convert.ToInt32(v.ToString("0"));
			}
			catch
			{
				return 0;
			}
		} 
	#region Core
	public string CompanyWhere()
	{		
		// Companyid is concatenated straight into the SQL text, so each query using this clause is
		// limited to the current company.
		return "[COMPANY_ID]=" + Companyid;
	}
	#endregion Core
		public string GetVardiya(int vardiyaref)
		{

			try
			{
				string slqVardiya = "SELECT DEVTIME.*FROM DEVTIME INNER JOIN SHIFTDAY "+
					"ON DEVTIME.COMPANY_ID = SHIFTDAY.COMPANY_ID " +
					"AND DEVTIME.SHIFTDAY_ID = SHIFTDAY.SHIFTDAY_ID "+
					"AND DEVTIME.COMPANY_ID = "+Companyid.ToString()+" "+
					"AND SHIFTDAY.SHIFT_ID ="+ vardiyaref.ToString();
					// Only the first row is read; an empty result throws inside the try and
					// returns an empty string, as does any query error.
					return GetDataTable(slqVardiya).Rows[0]["SHIFTDAY_NAME"].ToString();
			}
			catch{return "";}
		}
		#region DCAS

		public bool DcasMesajEkle(int PworkstationId,string Mesaj,bool PidRefresh,int pid) 
		{
			ArrayList alPem;
			int MsgId;
			bool result = false;
			try
			{

			// Rows are written only when the workstation exists for this company; otherwise the
			// method returns false and writes nothing.
			DataTable dSkboard=GetDataTable("Select * from PWORKSTATION where COMPANY_ID="+Companyid+" AND PWORKSTATION_ID="+PworkstationId);
			alPem = new ArrayList();
			if (dSkboard.Rows.Count > 0)
			{
				// The same MsgId links the dashboard message row and the workstation message row
				// written below.
				MsgId=GetTableMaxValue("da_MESSAGE","MSG_ID","");
				alPem.Clear();

				//---------------------------------da_DASHBOARDMESSAGE
				AddParams(alPem,"@COMPANY_ID",Companyid);//COMPANY_ID
				AddParams(alPem,"MSG_ID",MsgId);//MSG_ID
				AddParams(alPem,"@TEXT",Mesaj);//TEXT
				AddParams(alPem,"@MLANGUAGE_ID",0);
				AddParams(alPem,"@DASHBOARDCARD_ID",2);//DASHBOARDCARD_ID
				AddParams(alPem,"@ADDTIME",DateTime.Now);//ADDTIME
				InsertTable("da_DASHBOARDMESSAGE",alPem);
				//---------------------------------da_DASHBOARDMESSAGE

				//---------------------------------da_MESSAGE
				alPem.Clear();
				AddParams(alPem,"@COMPANY_ID",Companyid);//COMPANY_ID
				AddParams(alPem,"MSG_ID",MsgId);//MSG_ID
				AddParams(alPem,"PWORKSTATION_ID",StrToInt(dSkboard.Rows[0]["PWORKSTATION_ID"].ToString()));//PWORKSTATION_ID
				AddParams(alPem,"@DASHBOARDCARD_ID",2);
				AddParams(alPem,"@AREA",0);//AREA_ID
				AddParams(alPem,"@PID",pid);
				AddParams(alPem,"@PID_REFRESH",PidRefresh);
				AddParams(alPem,"@ADDTIME",DateTime.Now);//ADDTIME
				InsertTable("da_MESSAGE",alPem);			
				//---------------------------------da_MESSAGE
				result = true;
			}
		}
		catch (System.Exception ex)
		{
			// The error is logged and then rethrown as a new exception that carries only the
			// message, so callers see a failure rather than false.
			WriteLog("DcasMesajEkle" + ex.Message);
			throw new System.Exception(ex.Message);
		}
		return result;	
	}
		#endregion

		public TimeSpan StrToTimeSpan(string value)
		{
			try
			{
				DateTime dtResult=StrToDateTime(value);
				return dtResult.TimeOfDay;
			}
			catch(Exception)
			{
				// StrToDateTime returns DateTime.MinValue on bad text, whose time of day is zero,
				// so unparsable input already gives a zero span before this catch.
				return TimeSpan.ParseExact("00:00:00","hh\\:mm\\:ss",CultureInfo.InvariantCulture);
			}
		}

		public string TimeKontrol(string Saat)
		{
			try 
			{
				// Empty input gives "00:00" and text rejected by Convert.ToDateTime gives
				// "00:00:00". Valid text comes back unchanged, because the conversion only checks
				// it.
				if (Saat =="") 
					return "00:00";
				else
					Convert.ToDateTime(Saat);
				return Saat;					
			} 
			catch 
			{return "00:00:00";}
		}
		public string TimeKontrol2(string Saat)
		{
			try 
			{
				// Only the exact text "00:00:00" is shortened to "00:00"; other valid text is
				// returned as is.
				if (Saat == "00:00:00")
					return "00:00";
				else
					Convert.ToDateTime(Saat);
				return Saat;					
			} 
			catch {return "00:00:00";}
		}


		#region Tarih
		public DateTime StrToDateTime(string Tarih)
		{
			try
			{
				return Convert.ToDateTime(Tarih);
			}
			catch
			{
				return System.DateTime.MinValue;
			}
		}
		#endregion Tarih
		public int GetPSTOPCAUSEID(string PSTOPCAUSENO)
		{
			try
			{
				// Quotes are doubled and null becomes empty before the value goes into the SQL
				// literal; the result is kept in the dsPStC field.
				dsPStC=GetDataTable( "SELECT * FROM PSTOPCAUSE WHERE "+CompanyWhere()+" AND PSTOPCAUSE_NO='"+(PSTOPCAUSENO ?? "").Replace("'","''")+"'");
				if(dsPStC.Rows.Count>0)
				{
					return StrToInt(dsPStC.Rows[0]["PSTOPCAUSE_ID"].ToString());
				}
				else
				{
					// -999 is returned both when no cause matches and when the query fails.
					return -999;
				}
			}
			catch(SqlException ex)
			{
				WriteLog("GlbLits-GetPSTOPCAUSEID" + ex.Message);
			}
			catch(Exception ex)
			{
				WriteLog("GlbLits-GetPSTOPCAUSEID" + ex.Message);
			}
			return -999;
		}
		public bool GetVardiyaDogrumu(string  vardiya,string PLineId) 
		{
			try
			{
				string slqVardiya = "SELECT DEVTIME.* FROM DEVTIME INNER JOIN SHIFTDAY "+
					"ON DEVTIME.COMPANY_ID = SHIFTDAY.COMPANY_ID " +
					"AND DEVTIME.SHIFTDAY_ID = SHIFTDAY.SHIFTDAY_ID " +
					"AND DEVTIME.EXTRAWORKTYPE_ID = 0 " +
					"AND DEVTIME.COMPANY_ID = "+Companyid.ToString()+" " +
                    "ORDER BY DEVTIME.SORTIRNO";
				// Only rows with EXTRAWORKTYPE_ID 0 are read, ordered by SORTIRNO, and the table
				// is kept in shiftTable.
				shiftTable=GetDataTable(slqVardiya);
				bool _result=false;
				for (int i = 0; i < shiftTable.Rows.Count;i++)
				{
					// The loop stops once a row covering the current time has the given name. A
					// covering row with another name sets false, but the search goes on.
					if (_result)
						break;
					DateTime TSBaslangic=DateTime.Parse(shiftTable.Rows[i]["STARTTIME"].ToString());
					DateTime TSBitis=DateTime.Parse(shiftTable.Rows[i]["ENDTIME"].ToString());
					if (TSBaslangic.TimeOfDay<TSBitis.TimeOfDay)
					{
						// For a same-day shift such as 08:00–16:00, both bounds are inclusive, so
						// 16:00 itself counts.
						if (GetDateTime().TimeOfDay>=TSBaslangic.TimeOfDay && GetDateTime().TimeOfDay<=TSBitis.TimeOfDay)
						{
							_result=shiftTable.Rows[i]["SHIFTDAY_NAME"].ToString()==vardiya;
						}
					}
					else
					{	//Saat geçiyor var
						// Start is not before end, so the shift is treated as crossing midnight.
						// The current time of day is rebuilt on 01.01.1900 and compared with the
						// parsed start, and with the end taken on the next day.
						if(
							(DateTime.Parse("01.01.1900 "+GetDateTime().TimeOfDay.ToString())>=TSBaslangic)
							&
							(DateTime.Parse("01.01.1900 "+GetDateTime().TimeOfDay.ToString())<=TSBitis.AddDays(1))
							)
						{
							_result=shiftTable.Rows[i]["SHIFTDAY_NAME"].ToString()==vardiya;
						}
						else if(
							(DateTime.Parse("01.01.1900 "+GetDateTime().TimeOfDay.ToString())>=DateTime.Parse("01.01.1900 00:00:00"))
							&
							(DateTime.Parse("01.01.1900 "+GetDateTime().TimeOfDay.ToString())<=TSBitis)
							)
						{
							// This branch is reached when the current time is before the start,
							// for example 02:00 in a 22:00–06:00 shift, and it checks that the
							// time is not past the end.
							_result=shiftTable.Rows[i]["SHIFTDAY_NAME"].ToString()==vardiya;
						}
					}
				}
				return _result;
			}
			catch 
			{
				// Any exception, including an unparsable STARTTIME or ENDTIME, makes the check
				// return true.
				return true;
			}
		}

	}
