/*
 * Checks which file Music plays as state changes. The location "Город" switches to town.wav and a
 * fight to fight.wav. Play after a fight returns to the location's tune, and an unmatched title
 * such as "Лес" keeps the current one.
 */
using Client;
using Client.Plugins;
using Xunit;

namespace Client.Tests
{
    /// <summary>Through the shipped common/music/music.ini and the ManagedBass stand-in.</summary>
    public class MusicTests : ClientTest
    {
        [Fact]
        public void TuneFollowsLocationAndFight()
        {
            Music music = Globals.Music;
            Assert.True(music.bassIntegra.HasPlayed());
            Assert.Equal("default.wav", music.current_mp);
            music.UpdAreaTitle("Город");
            Assert.Equal("town.wav", music.current_mp);
            music.PlayFight();
            Assert.True(music.in_fight);
            Assert.Equal("fight.wav", music.current_mp);
            music.Play();
            Assert.False(music.in_fight);
            Assert.Equal("town.wav", music.current_mp);
            music.UpdAreaTitle("Лес");
            Assert.Equal("town.wav", music.current_mp);
        }

        [Fact]
        public void NothingPlaysWhenOffOrMissing()
        {
            // Bass.CreateStream returns 0 for a file that does not exist, and then nothing must
            // play.
            var missing = new Music { default_music = "missing.wav" };
            missing.Play();
            Assert.False(missing.bassIntegra.HasPlayed());

            // music_off is saved before the new Music is built so that it reads the setting;
            // finally resets it so later tests hear music again.
            Globals.MusicSettings.SaveSetting("music_off", true);
            try
            {
                var off = new Music();
                off.Play();
                off.PlayFight();
                Assert.False(off.bassIntegra.HasPlayed());
            }
            finally
            {
                Globals.MusicSettings.SaveSetting("music_off", false);
            }
        }
    }
}
