using System;
using System.IO;
using System.Configuration;
using System.Management;
using System.Diagnostics;
	
namespace RSSConnect 
{
	/// <summary>
	/// This class manages the debug log. Implements as singleton.
	/// </summary>
	sealed class DebugLog 
	{
		private DebugLog() 
		{
			//Private constructor
		}
		
		/// <summary>
		/// Static state is shared through the single Instance. Level 0 means only REPORT lines are
		/// written.
		/// </summary>
		static int debugLevel;
		static StreamWriter streamWriter;

		//Instance variable represents singleton
		public static readonly DebugLog Instance = new DebugLog();

		/// <summary>
		/// Inits the singleton. Populate the debug level from the .config file and
		/// start new debug log
		/// </summary>
		public void BeginLog(string InstanceFileName) 
		{
			// Reset first so that a missing or non-numeric DebugLogLevel leaves level 0.
			debugLevel = 0;
			try 
			{
				//Get the debug log level defined in the .config, log with 0 when not found, set the log
				string configLogLevel = ConfigurationSettings.AppSettings["DebugLogLevel"];
				try 
				{
					if(configLogLevel != null)
						debugLevel = Convert.ToInt32(configLogLevel);
				} 
				catch (Exception) 
				{
					debugLevel = 0;
				}
				//Copy the previous log
				try 
				{
					// Copy before the writer opens with append false, which truncates the file.
					// The last run's log survives as name + ".PREV.log", replacing any older copy.
					if(File.Exists(InstanceFileName))
						File.Copy(InstanceFileName, InstanceFileName + ".PREV.log", true);
				} 
				catch (Exception) 
				{
				}
				// If opening throws, the exception is swallowed. The write methods do nothing
				// while streamWriter is null.
				streamWriter = new StreamWriter(InstanceFileName, false);
				WriteHeader();
			} 
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// End the log providing a timestamp when this message happened
		/// </summary>
		public void EndLog() 
		{
			try 
			{
				if(streamWriter != null) 
				{
					streamWriter.WriteLine("-----------------------------------------------------");
					streamWriter.WriteLine("Exiting: " + DateTime.Now.ToString());
					streamWriter.Close();
				}
			} 
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// Debug Level 1 messages.
		/// </summary>
		public void DEBUG1(string strLogText) 
		{
			try 
			{
				// Levels are cumulative: DEBUG1 writes at level 1 and up, DEBUG2 at 2 and up,
				// DEBUG3 at 3 and up.
				if(streamWriter != null && debugLevel >= 1) 
				{
					streamWriter.WriteLine("{0}\t{1}", DateTime.Now.ToLongTimeString(), strLogText);
					// Flush each line so the file is complete up to the last call even if EndLog
					// never runs.
					streamWriter.Flush();
				}
			} 
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// Debug Level 2 messages.
		/// </summary>
		public void DEBUG2(string strLogText) 
		{
			try 
			{
				if(streamWriter != null && debugLevel>1) 
				{
					streamWriter.WriteLine("{0}\t{1}", DateTime.Now.ToLongTimeString(), strLogText);
					streamWriter.Flush();
				}
			} 
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// Debug Level 3 messages.
		/// </summary>
		public void DEBUG3(string strLogText) 
		{
			try 
			{
				if(streamWriter != null && debugLevel>2) 
				{
					streamWriter.WriteLine("{0}\t{1}", DateTime.Now.ToLongTimeString(), strLogText);
					streamWriter.Flush();
				}
			} 
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// General logging messages messages.
		/// </summary>
		public void REPORT(string strLogText) 
		{
			try 
			{
				// REPORT ignores debugLevel, so exceptions are logged even at level 0.
				if(streamWriter != null) 
				{
					streamWriter.WriteLine("{0}\t{1}", DateTime.Now.ToLongTimeString(), strLogText);
					streamWriter.Flush();
				}
			} 
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// Report exceptions
		/// </summary>
		public void REPORT(Exception exp) 
		{
			REPORT("*** EXCEPTION: " + exp.ToString());
		}

		
		void WriteHeader() 
		{
			try 
			{
				if(streamWriter != null) 
				{
					streamWriter.WriteLine("RSSConnect by IxsaFen.com");
					streamWriter.WriteLine("----------------------------");
					streamWriter.WriteLine("DebugLogLevel: " + debugLevel.ToString());
					streamWriter.WriteLine("App Started: " + DateTime.Now.ToString());
					streamWriter.WriteLine("-----------------------------------------------------");

					//If level supported by the .config file, include some system environment info in the log..
					if(debugLevel > 2) 
					{
						try 
						{
							//Get system info using WMI
							ManagementClass mc = new ManagementClass("Win32_OperatingSystem");
							ManagementObjectCollection moc = mc.GetInstances();
							foreach (ManagementObject mo in moc) 
							{
								streamWriter.WriteLine(mo.GetPropertyValue("Caption"));
								// Each OS instance gets its Caption line, then one line of
								// comma-separated properties in parentheses.
								streamWriter.Write("(" + mo.GetPropertyValue("CSDVersion") + ", ");
								streamWriter.Write(mo.GetPropertyValue("Version") + ", ");
								streamWriter.Write(mo.GetPropertyValue("CodeSet") + ", ");
								streamWriter.Write(mo.GetPropertyValue("CSName") + ", ");
								streamWriter.Write(mo.GetPropertyValue("OSLanguage") + ", ");
								streamWriter.Write(mo.GetPropertyValue("BuildNumber") + ", ");
								streamWriter.Write(mo.GetPropertyValue("CountryCode") + ", ");
								streamWriter.WriteLine(mo.GetPropertyValue("Locale") + ")");
								streamWriter.WriteLine("-------------------------------------------------");
							}
							
						}
						catch (Exception) 
						{
						}						
					}
					streamWriter.Flush();
				}
			} 
			catch (Exception) 
			{
			}
		}
	}

}
