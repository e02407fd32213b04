/*
 * Enumerates Atlantis platform controllers over FTDI and tries to connect to each one. It then
 * runs the command-line arguments in order against a current device chosen with -setD, and prints
 * one XML-style report to the console. Each argument becomes a Command element holding a Code and
 * a Message: 0 means success, -1 means failure and -2 means no device has been set, while -getRS
 * also uses 1. After the commands finish, every instrument created in the first loop is closed. If
 * an exception reaches the outer handler, the whole report is replaced by a SystemError element.
 */
using System;
using ELNERIA.Instruments;
using ELNERIA.Instruments.Library;

namespace ELNERIA.Instruments.CommandTools.AtlantisPlatform
{
  class Program
  {
    static void Main(string[] args)
    {
			// WithCommands is true in this code, so the Commands section is always built.
			bool WithCommands = true;
			// The report is only accumulated here and is written once at the end, so nothing
			// appears on the console until every command, pauses included, has finished.
			string RetString = "<APCT>";
      try
      {
				RetString += "<Devices>";

				// deviceList and instruments are parallel arrays, so index i in one matches index
				// i in the other, and -setD relies on that pairing.
				FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] deviceList = ELNERIA.Instruments.Library.Atlantis.ListDevice();
				ELNERIA.Instruments.Library.Atlantis[] instruments = new Library.Atlantis[deviceList.Length];
				System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				// The version of the running executable is reported as DLLversion, and only for
				// devices that connect.
				System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(myAssembly.Location);
				string fileversion = myFileVersionInfo.FileVersion;
				
				for (int i = 0; i < deviceList.Length; i++)
				{
					RetString += "<Device>";
					instruments[i] = new Library.Atlantis();
					// Connect returning 0 means success. Any other value gives Code -1, empty
					// version fields and no DLLversion element, but the instrument stays in the
					// array and -setD can still select it.
					if (instruments[i].Connect(deviceList[i].SerialNumber.ToString()) == 0)
					{
						RetString += "<SerialNumber>" + deviceList[i].SerialNumber.ToString() + "</SerialNumber>";
						RetString += "<HWversion>" + instruments[i].GetHardwareVersion()+"</HWversion>";
						RetString += "<SWversion>" + instruments[i].GetSoftwareVersion()+"</SWversion>";
						RetString += "<DLLversion>" + fileversion + "</DLLversion>";
						RetString += "<Code>0</Code>";
						RetString += "<Message>Device Connected</Message>";
					}
					else
					{
						RetString += "<SerialNumber>" + deviceList[i].SerialNumber.ToString() + "</SerialNumber>";
						RetString += "<HWversion></HWversion>";
						RetString += "<SWversion></SWversion>";
						RetString += "<Code>-1</Code>";
						RetString += "<Message>Connection Error</Message>";
					}
					RetString += "</Device>";
				}
				RetString += "</Devices>";

				// Device is the target of every device command and stays null until a -setD
				// succeeds.
				Library.Atlantis Device = null;

      if (WithCommands)
      {
				RetString += "<Commands>";
				for (int j = 0; j < args.Length; j++)
				{
					RetString += "<Command>";
					// An argument such as "-setHeight:100:200:300:400" splits into the type
					// "-setHeight" in cmds[0] and the four values in cmds[1] to cmds[4].
					string[] cmds = args[j].Split(':');
					string type = cmds[0];
					RetString += "<Type>"+type+"</Type>";
					switch (type)
					{
						case "-setD":				//set device by serial number

							// The loop does not stop at the first match, so if two entries share a
							// serial number, the later one becomes Device.
							bool found = false;
							for (int i = 0; i < deviceList.Length; i++)
							{
								if (deviceList[i].SerialNumber == cmds[1])
								{
									Device = instruments[i];
									found = true;
								}
							}
							if (found)
							{
								RetString += "<Code>0</Code>";
								RetString += "<Message>Device Set</Message>";
							}
							else
							{
								// A failed -setD clears any earlier selection, so later commands
								// report -2 until a new -setD succeeds.
								Device = null;
								RetString += "<Code>-1</Code>";
								RetString += "<Message>Device Not Found</Message>";
							}
							break;
						case "-getStatus":			//get status
              if (Device != null)
              {
                // The status needs two separate reads, one for the motion state and one for the
                // position, and both come from the same device.
                Library.PlatformsMotion motion = Device.GetMotion();
                Library.PlatformsHeight position = Device.GetPosition();
                // The command succeeds only when both the motion and the position replies parse.
                if (motion != null && position != null)
                {
                  RetString += "<Code>0</Code>";
                  RetString += "<Message>";
                  RetString += "<Platform1>";
									// Each motion state is cast to int, so the report shows its
									// numeric value rather than a name.
									RetString += "<State>" + ((int)motion.MotionP1).ToString() + "</State>";
                  RetString += "<Position>" + position.PositionP1.ToString() + "</Position>";
                  RetString += "</Platform1>";
                  RetString += "<Platform2>";
									RetString += "<State>" + ((int)motion.MotionP2).ToString() + "</State>";
                  RetString += "<Position>" + position.PositionP2.ToString() + "</Position>";
                  RetString += "</Platform2>";
                  RetString += "<Platform3>";
									RetString += "<State>" + ((int)motion.MotionP3).ToString() + "</State>";
                  RetString += "<Position>" + position.PositionP3.ToString() + "</Position>";
                  RetString += "</Platform3>";
                  RetString += "<Platform4>";
									RetString += "<State>" + ((int)motion.MotionP4).ToString() + "</State>";
                  RetString += "<Position>" + position.PositionP4.ToString() + "</Position>";
                  RetString += "</Platform4>";
                  RetString += "</Message>";
                }
                else
                {
                  RetString += "<Code>-1</Code>";
                  RetString += "<Message>Command Failed</Message>";
                }
              }
              else
              {
								RetString += "<Code>-2</Code>";
								RetString += "<Message>No Devices Set</Message>";
              }
							break;
						case "-getHeight":			//get height
              if (Device != null)
              {
                // GetHeight returns the same PlatformsHeight type as GetPosition, but its four
                // values are reported under Height elements.
                Library.PlatformsHeight position = Device.GetHeight();
                if (position != null)
                {
                  RetString += "<Code>0</Code>";
                  RetString += "<Message>";
                  RetString += "<Platform1>";
                  RetString += "<Height>" + position.PositionP1.ToString() + "</Height>";
                  RetString += "</Platform1>";
                  RetString += "<Platform2>";
                  RetString += "<Height>" + position.PositionP2.ToString() + "</Height>";
                  RetString += "</Platform2>";
                  RetString += "<Platform3>";
                  RetString += "<Height>" + position.PositionP3.ToString() + "</Height>";
                  RetString += "</Platform3>";
                  RetString += "<Platform4>";
                  RetString += "<Height>" + position.PositionP4.ToString() + "</Height>";
                  RetString += "</Platform4>";
                  RetString += "</Message>";
                }
                else
                {
                  RetString += "<Code>-1</Code>";
                  RetString += "<Message>Command Failed</Message>";
                }
              }
              else
              {
								RetString += "<Code>-2</Code>";
								RetString += "<Message>No Devices Set</Message>";
              }
							break;
						case "-getRS":				//get remote state
							if(Device != null)
							{
								string remoteState = Device.GetRemoteState();
								// The remote state arrives as text. "1" maps to Code 1, "0" maps
								// to Code 0, and any other text also gives Code 0 with that text
								// appended to the message.
								if (remoteState == "1")
								{
									RetString += "<Code>1</Code>";
									RetString += "<Message>Remote Enabled</Message>";
								}
								else if (remoteState == "0")
								{
									RetString += "<Code>0</Code>";
									RetString += "<Message>Remote Disabled</Message>";
								}
								else
								{
									RetString += "<Code>0</Code>";
									RetString += "<Message>Remote Disabled for error: "+remoteState+"</Message>";
								}
							}
							else
							{
								RetString += "<Code>-2</Code>";
								RetString += "<Message>No Devices Set</Message>";
							}
							break;
						case "-setHeight":
							if(Device != null)
							{
								// This try catches both non-numeric values and missing fields. For
								// example, "-setHeight:1:2:3" fails at cmds[4] and reports Command
								// Failed, and the remaining arguments still run.
								try
								{
									// The four values are given in platform order and go straight
									// into PlatformsHeight without any range check here.
									int h1 = int.Parse(cmds[1]);
									int h2 = int.Parse(cmds[2]);
									int h3 = int.Parse(cmds[3]);
									int h4 = int.Parse(cmds[4]);
									Library.PlatformsHeight pos = new Library.PlatformsHeight(h1, h2, h3, h4);

									if (Device.SetHeight(pos))
									{
										RetString += "<Code>0</Code>";
										RetString += "<Message>Configuration Sent</Message>";
									}
									else
									{
										RetString += "<Code>-1</Code>";
										RetString += "<Message>Command Failed</Message>";
									}
								}
								catch
								{
									RetString += "<Code>-1</Code>";
									RetString += "<Message>Command Failed</Message>";
								}
							}
							else
							{
								RetString += "<Code>-2</Code>";
								RetString += "<Message>No Devices Set</Message>";
							}
							break;
						case "-setMotion":
							if(Device != null)
							{
								// This works like -setHeight: four integer motion values, and a
								// parse or index error reports Command Failed without ending the
								// run.
								try
								{
									int m1 = int.Parse(cmds[1]);
									int m2 = int.Parse(cmds[2]);
									int m3 = int.Parse(cmds[3]);
									int m4 = int.Parse(cmds[4]);
									Library.PlatformsMotion mot = new Library.PlatformsMotion(m1, m2, m3, m4);

									if(Device.SetMotion(mot))
									{
										RetString += "<Code>0</Code>";
										RetString += "<Message>Configuration Sent</Message>";
									}
									else
									{
										RetString += "<Code>-1</Code>";
										RetString += "<Message>Command Failed</Message>";
									}
								}
								catch
								{
									RetString += "<Code>-1</Code>";
									RetString += "<Message>Command Failed</Message>";
								}
							}
							else
							{
								RetString += "<Code>-2</Code>";
								RetString += "<Message>No Devices Set</Message>";
							}
							break;
						// -pause does not use Device, so it works before any -setD. For example,
						// "-pause:500" blocks for half a second before the next argument runs.
						case "-pause":
							try
							{
								int t = int.Parse(cmds[1]);
								System.Threading.Thread.Sleep(t);
								RetString += "<Code>0</Code>";
								RetString += "<Message>Paused for "+t.ToString()+"ms</Message>";
							}
							catch
							{
								RetString += "<Code>-1</Code>";
								RetString += "<Message>Command Failed</Message>";
							}
							break;
						// An unknown type is recorded as Command Not Found, and processing carries
						// on with the next argument.
						default:
							RetString += "<Code>-1</Code>";
							RetString += "<Message>Command Not Found</Message>";
							break;
					}
					RetString += "</Command>";
				}
				RetString += "</Commands>";
			
				// Close is called for every created instrument, including those whose Connect did
				// not return 0.
				for (int i = 0; i < instruments.Length; i++)
				{
					instruments[i].Close();
				}
			}
      }
      catch (Exception e)
      {
        // The report is reset rather than extended, so any Device or Command output built before
        // the exception is dropped.
        RetString = "<APCT><Devices><SystemError>";
        RetString += e.Message;
        RetString += "</SystemError></Devices><Commands></Commands>";
      }
      // Both the normal path and the error path share this closing tag, so the printed text always
      // ends with </APCT>.
      RetString += "</APCT>";
      System.Console.WriteLine(RetString);
    }
  }
}
