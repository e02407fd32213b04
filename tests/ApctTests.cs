using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace ELNERIA.Instruments.Tests
{
    /// <summary>
    /// Runs APCT.exe under Mono as its users do, with the units of the FTD2XX_NET stand-in given
    /// in FTD2XX_DEVICES, and reads the APCT document it prints.
    /// </summary>
    public class ApctTests
    {
        private const string Unit = "AT0001=ELNERIA-Atlantis Platforms";

        private static string Apct(string devices, params string[] args)
        {
            // The exe path is quoted so that a base directory containing spaces stays one
            // argument, but the arguments are joined with single spaces and not quoted, so each
            // one must be a single word.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "APCT.exe") + "\" " + string.Join(" ", args));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // Setting the variable on the start info changes only the child's environment, so
            // these tests leave the test process's own FTD2XX_DEVICES untouched.
            start.EnvironmentVariables["FTD2XX_DEVICES"] = devices;
            using (Process apct = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit, so the child cannot stall
                // on a full output pipe while the test waits for it to exit.
                string output = apct.StandardOutput.ReadToEnd();
                apct.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void ListsAtlantisUnitsOnlyAndReportsUnitsThatCannotOpen()
        {
            string listed = Apct(Unit + ";AT0002=ELNERIA-Atlantis Platforms;FT0003=USB Serial Port");
            Assert.Equal(2, Regex.Matches(listed, "<Device>").Count);
            Assert.Contains("<SerialNumber>AT0002</SerialNumber><HWversion>0.1-stub</HWversion><SWversion>0.1-stub</SWversion>", listed);
            Assert.Equal(2, Regex.Matches(listed, "<Code>0</Code><Message>Device Connected</Message>").Count);
            Assert.DoesNotContain("FT0003", listed);

            // The same serial appears twice, so the second open finds it already in use. The
            // output is expected to end with that attempt, reported as Code -1 with empty
            // versions.
            string twice = Apct(Unit + ";" + Unit);
            Assert.EndsWith("<SerialNumber>AT0001</SerialNumber><HWversion></HWversion><SWversion></SWversion><Code>-1</Code><Message>Connection Error</Message></Device></Devices><Commands></Commands></APCT>", twice);
        }

        [Fact]
        public void SetDeviceSelectsAListedUnitAndAnUnknownOneClearsTheSelection()
        {
            // Selecting an unknown serial after a valid one is expected to clear the selection, so
            // the later -getHeight reports that no device is set.
            string output = Apct(Unit, "-setD:AT0001", "-setD:AT9999", "-getHeight");
            Assert.Contains("<Type>-setD</Type><Code>0</Code><Message>Device Set</Message>", output);
            Assert.Contains("<Type>-setD</Type><Code>-1</Code><Message>Device Not Found</Message>", output);
            Assert.Contains("<Type>-getHeight</Type><Code>-2</Code><Message>No Devices Set</Message>", output);
        }

        [Fact]
        public void HeightsSetAsStepsComeBackAndABadValueSendsNothing()
        {
            // Both failing commands are expected to change nothing: one has a non-numeric value
            // and one has no values at all. Platform 2, given -1, still reads 0 because its
            // potentiometer value stays at the starting 30, which LibraryTests maps to step 0.
            string output = Apct(Unit, "-setD:AT0001", "-setHeight:3:-1:5:9", "-setHeight:4:x:4:4", "-setHeight:4", "-getHeight");
            Assert.Equal(2, Regex.Matches(output, "<Type>-setHeight</Type><Code>-1</Code><Message>Command Failed</Message>").Count);
            Assert.Contains("<Type>-getHeight</Type><Code>0</Code><Message><Platform1><Height>3</Height></Platform1><Platform2><Height>0</Height></Platform2><Platform3><Height>5</Height></Platform3><Platform4><Height>9</Height></Platform4></Message>", output);
        }

        [Fact]
        public void MotionSetInItsOwnCodingComesBackAsMotionValuesWithPositions()
        {
            // Position is expected to be the raw potentiometer value: 162 for platform 1 after
            // step 3, and the starting 30 for the platforms given -1.
            string output = Apct(Unit, "-setD:AT0001", "-setHeight:3:-1:-1:-1", "-setMotion:2:2:2:2", "-setMotion:1:7:0:7", "-getStatus");
            Assert.Contains("<Type>-getStatus</Type><Code>0</Code><Message>"
                + "<Platform1><State>-1</State><Position>162</Position></Platform1><Platform2><State>1</State><Position>30</Position></Platform2>"
                + "<Platform3><State>0</State><Position>30</Position></Platform3><Platform4><State>1</State><Position>30</Position></Platform4></Message>", output);
        }

        [Fact]
        public void RemoteStateOfAnOpenUnitIsEnabled()
        {
            Assert.Contains("<Type>-getRS</Type><Code>1</Code><Message>Remote Enabled</Message>", Apct(Unit, "-setD:AT0001", "-getRS"));
        }

        [Fact]
        public void PausesRejectsUnknownCommandsAndReportsSystemErrors()
        {
            // No device is selected here, so -pause and an unknown command are expected to run
            // without one.
            string output = Apct(Unit, "-pause:20", "-getLevel");
            Assert.Contains("<Type>-pause</Type><Code>0</Code><Message>Paused for 20ms</Message>", output);
            Assert.Contains("<Type>-getLevel</Type><Code>-1</Code><Message>Command Not Found</Message>", output);

            // -setD without a serial is expected to give only a SystemError under Devices and an
            // empty Commands section.
            Assert.Matches("^<APCT><Devices><SystemError>.+</SystemError></Devices><Commands></Commands></APCT>$", Apct(Unit, "-setD"));
        }
    }
}
