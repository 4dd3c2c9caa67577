/*
 * Checks that starting the game logs start_session and a 30-second GameTime event to the console,
 * and stores the play time under SecondsPlayed: near 10 after 330 frames, near 30 after 930 in
 * all.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void Start_LogsStartSessionAndSavesPlayTime()
        {
            GameBoot.NewSaveFolder();
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                GameBoot.Start();
                EngineHost.RunFrames(330);
                float first = PlayerPrefs.GetFloat("SecondsPlayed");
                EngineHost.RunFrames(600);
                float second = PlayerPrefs.GetFloat("SecondsPlayed");

                Assert.Contains("[Analytics] start_session", log.ToString());
                Assert.Contains("[Analytics] GameTime {eventAction=30 sec", log.ToString());
                Assert.InRange(first, 9.5f, 11f);
                Assert.InRange(second, 29.5f, 31f);
            }
            finally
            {
                // Done in finally so that a failed assertion still gives Console.Out back to the
                // other tests.
                Console.SetOut(console);
            }
        }
    }
}
