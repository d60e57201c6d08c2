/*
 * Tests that one group's receiver mixes each connected source's return feed and its mic and Dante
 * feeds correctly, using live senders on a shared bus. The constructor sends fixed levels from
 * sources A and B and connects both to group GrpID_0, so every test starts with those two ticked.
 * Each test then mutes or unmutes sources, toggles mic flags or ticks and unticks names, and reads
 * the level on a return sender with Bus.Hear or Bus.HearSoon. Dispose frees the receiver and the
 * three senders made in the constructor.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using FindSources;
using NewTek;
using Xunit;

namespace DradaVel.Tests
{
    /// <summary>
    /// Two sources, A sending 0.25 and B sending 0.5, connected to one group's receiver; each gets
    /// its return feed on the sender named after it.
    /// </summary>
    public class TalkbackTests : IDisposable
    {
        // A receiver's senders stay on the bus after it stops, so each test names its own sources.
        readonly string id = Guid.NewGuid().ToString("N");
        readonly Receiver_Comms receiver = new Receiver_Comms();
        readonly IntPtr a, b, mic;
        readonly string A, B;

        public TalkbackTests()
        {
            a = Bus.Sender("talk A " + id, "DradaVel-Tests");
            b = Bus.Sender("talk B " + id, "DradaVel-Tests");
            // Unlike the talk sources, the mic sender's name carries no id, so every test uses the
            // same name.
            mic = Bus.Sender("mic_audio", "DradaVel-Tests");
            A = Bus.Host + " (talk A " + id + ")";
            B = Bus.Host + " (talk B " + id + ")";
            Bus.Send(a, 0.25f);
            Bus.Send(b, 0.5f);
            receiver.FrameSync();
            receiver.BD_Group("GrpID_0", A, true);
            receiver.BD_Group("GrpID_0", B, true);
        }

        /// <summary>
        /// Builds the name a source's return feed is heard on: for A, "host (talk A id)" gives
        /// "host (host (talk A id))".
        /// </summary>
        static string Return(string source) => Bus.Host + " (" + source + ")";

        public void Dispose()
        {
            receiver.Dispose();
            NDIlib.send_destroy(a);
            NDIlib.send_destroy(b);
            NDIlib.send_destroy(mic);
        }

        [Fact]
        public void EachSourceHearsTheOthersButNotItself()
        {
            receiver.UnMute_Source(A);
            receiver.UnMute_Source(B);
            // A hears only B's 0.5; if its own 0.25 were mixed in, the level would read 0.75.
            Assert.Equal(0.5f, Bus.HearSoon(Return(A), 0.5f));
            Assert.Equal(0.25f, Bus.HearSoon(Return(B), 0.25f));

            receiver.Mute_Source(A);
            receiver.Mute_Source(B);
            Assert.Equal(0f, Bus.HearSoon(Return(A), 0f));
            Assert.Equal(0f, Bus.HearSoon(Return(B), 0f));
        }

        [Fact]
        public void MicGoesToEverySourceOrToTheOneTalkedTo()
        {
            Bus.Send(mic, 0.125f);
            receiver.mic_play = true;
            Assert.Equal(0.125f, Bus.HearSoon(Return(A), 0.125f));
            Assert.Equal(0.125f, Bus.HearSoon(Return(B), 0.125f));

            receiver.mic_play = false;
            // With mic_play off, only the source unmuted here gets the mic, so A must read 0.
            receiver.UnMute_BD(B);
            Assert.Equal(0.125f, Bus.HearSoon(Return(B), 0.125f));
            Assert.Equal(0f, Bus.HearSoon(Return(A), 0f));
        }

        [Fact]
        public void DisconnectingFreesTheSlotForTheNextSource()
        {
            var c = Bus.Sender("talk C " + id, "DradaVel-Tests");
            try
            {
                receiver.BD_Group("GrpID_0", A, false);
                // NaN means nothing is heard on the name, i.e. A's return sender is gone, not just
                // silent.
                Assert.True(float.IsNaN(Bus.Hear(Return(A))));

                string C = Bus.Host + " (talk C " + id + ")";
                receiver.BD_Group("GrpID_0", C, true);
                receiver.UnMute_Source(B);
                Assert.Equal(0.5f, Bus.HearSoon(Return(C), 0.5f));

                receiver.BD_Group("GrpID_0", C, false);
                Assert.True(float.IsNaN(Bus.Hear(Return(C))));
                // B's only peer left is C, and C was just removed, so B's return carries silence.
                Assert.Equal(0f, Bus.HearSoon(Return(B), 0f));
            }
            finally
            {
                NDIlib.send_destroy(c);
            }
        }

        [Fact]
        public void UntickingDropsEachEntryOfThatNameAndNoOther()
        {
            // Ends with B's name, so the unticking below must match whole names and not suffixes.
            string longer = "OTHER" + B;
            receiver.BD_Group("GrpID_0", B, true);
            receiver.BD_Group("GrpID_0", longer, true);

            // B was ticked twice (constructor and above); both entries must go, leaving A and the
            // longer name in order.
            receiver.BD_Group("GrpID_0", B, false);

            Assert.Equal(new[] { A, longer }, receiver.Rec_Grp.Select(g => g.Name));
            Assert.True(float.IsNaN(Bus.Hear(Return(B))));
            Assert.False(float.IsNaN(Bus.Hear(Return(longer))));
        }

        [Fact]
        public void GroupTalkGoesToDanteWithoutTheDanteGroups()
        {
            var dante = Bus.Sender("Dante_GrpOne", "DradaVel-Tests");
            try
            {
                Bus.Send(dante, 0.125f);
                receiver.Dante_mic_play_GrpOne = true;
                receiver.BD_Sender_Dante(id);

                // The group feed sums A and B, 0.25 + 0.5 = 0.75, leaving out the Dante mic's
                // 0.125.
                Assert.Equal(0.75f, Bus.HearSoon(Bus.Host + " (" + id + ")", 0.75f));
                Assert.Equal(0.125f, Bus.HearSoon(Return(A), 0.125f));
            }
            finally
            {
                NDIlib.send_destroy(dante);
            }
        }

        [Fact]
        public void MixAddsAndKeepsTheLouderSampleWhenTheSumClips()
        {
            float[] output = { 0.2f, 0.7f, -0.7f };
            float[] input = { 0.3f, 0.6f, -0.6f };
            // Twelve bytes hold three four-byte floats.
            IntPtr outPtr = Marshal.AllocHGlobal(12), inPtr = Marshal.AllocHGlobal(12);
            Marshal.Copy(output, 0, outPtr, 3);
            Marshal.Copy(input, 0, inPtr, 3);

            receiver.Mix(outPtr, inPtr, 3);

            Marshal.Copy(outPtr, output, 0, 3);
            Marshal.FreeHGlobal(outPtr);
            Marshal.FreeHGlobal(inPtr);
            // 0.2 + 0.3 gives 0.5; 0.7 + 0.6 and -0.7 + -0.6 clip, so the louder samples 0.7 and
            // -0.7 remain.
            Assert.Equal(new[] { 0.5f, 0.7f, -0.7f }, output);
        }
    }
}
