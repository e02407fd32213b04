using System;
using System.Threading;
using ELNERIA.Instruments.Library;
using Xunit;

namespace ELNERIA.Instruments.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void ListenerRaisesConnectionEventsUntilStopped()
        {
            ManualResetEvent connected = new ManualResetEvent(false);
            ManualResetEvent disconnected = new ManualResetEvent(false);
            Atlantis atlantis = new Atlantis();
            atlantis.ConnectDevice += () => connected.Set();
            atlantis.DisconnectDevice += () => disconnected.Set();
            // The variable is set for this whole test process, so it is cleared again at the end
            // to keep other tests from seeing the unit.
            Environment.SetEnvironmentVariable("FTD2XX_DEVICES", "AT0009=ELNERIA-Atlantis Platforms");
            atlantis.StartListener();
            Assert.True(connected.WaitOne(5000));
            Assert.Equal(0, atlantis.Connect("AT0009"));

            Environment.SetEnvironmentVariable("FTD2XX_DEVICES", null);
            Assert.True(disconnected.WaitOne(5000));

            atlantis.StopListener();
            connected.Reset();
            Environment.SetEnvironmentVariable("FTD2XX_DEVICES", "AT0009=ELNERIA-Atlantis Platforms");
            // Once the listener is stopped, re-attaching the unit must raise no connect event
            // within 2.5 seconds.
            Assert.False(connected.WaitOne(2500));
            Environment.SetEnvironmentVariable("FTD2XX_DEVICES", null);
        }

        [Fact]
        public void PotentiometerBandsAndStepsConvertBothWays()
        {
            // Each pair is a potentiometer value and its expected step. Values from 41 to 49 and
            // values outside 0 to 400 give -2.
            int[,] potToStep = { { 0, 0 }, { 40, 0 }, { 41, -2 }, { 49, -2 }, { 50, 1 }, { 75, 1 }, { 120, 2 }, { 140, 3 }, { 215, 4 },
                { 225, 5 }, { 295, 6 }, { 305, 7 }, { 349, 8 }, { 360, 9 }, { 400, 9 }, { 401, -2 }, { -1, -2 } };
            for (int i = 0; i < potToStep.GetLength(0); i++)
            {
                Assert.Equal(potToStep[i, 1], PlatformsHeight.ConvertPot2Step(potToStep[i, 0]));
            }
            // Every step from 0 to 9 must survive the round trip to a potentiometer value and
            // back, while steps 10 and -1 have no value and give -2.
            for (int step = 0; step <= 9; step++)
            {
                Assert.Equal(step, PlatformsHeight.ConvertPot2Step(PlatformsHeight.ConvertStep2Pot(step)));
            }
            Assert.Equal(-2, PlatformsHeight.ConvertStep2Pot(10));
            Assert.Equal(-2, PlatformsHeight.ConvertStep2Pot(-1));
        }
    }
}
