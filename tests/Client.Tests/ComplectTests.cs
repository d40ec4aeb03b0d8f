/*
 * Drives the "Комплекты" menu and compares what GameAutoPut reports as worn before and after each
 * step. Wearing builds a sorted "slot+num:artikul" string, so a comparison does not depend on list
 * order. It takes either the body slots, which are every slot except EFFECT, or only EFFECT. Each
 * test begins with no saved sets, so the single set saved in a test is clicked by the title "1".
 */
using System.Linq;
using Client.Plugins;
using Xunit;

namespace Client.Tests
{
    /// <summary>Equipment sets through the client's menu, against the game server stand-in.</summary>
    public class ComplectTests : ClientTest
    {
        private static string Wearing(bool effects)
        {
            GameAutoPut.getUserConf();
            // An empty slot_id marks an item that is not worn, so such items are left out.
            return string.Join(",", GameAutoPut.ArtifactList.Where(a => a.slot_id != "" && (a.slot_id == "EFFECT") == effects)
                .OrderBy(a => a.slot_id).ThenBy(a => a.slot_num).Select(a => a.slot_id + a.slot_num + ":" + a.artikul_id));
        }

        [Fact]
        public void BodySetIsRememberedTakenOffAndPutOn()
        {
            string worn = Wearing(false);
            Click("Комплекты", "Одежда", "Запомнить надетое");
            // Load reads the saved sets back; exactly one must exist after one save.
            Complect saved = Assert.Single(Complect.Load());
            Assert.Equal(GameAutoPut.ComplectType.Body, saved.Type);
            Assert.Equal(4, saved.Artifacts.Count);
            Assert.All(saved.Artifacts, a => Assert.Equal(1, a.pic.Width));

            Click("Комплекты", "Одежда", "Снять всё");
            Assert.Equal("", Wearing(false));
            Click("Комплекты", "Одежда", saved.Title, "Надеть");
            Assert.Equal(worn, Wearing(false));
        }

        [Fact]
        public void PuttingASetOnTakesOffWhatElseIsWorn()
        {
            string worn = Wearing(false);
            Click("Комплекты", "Одежда", "Запомнить надетое");
            // Puts on every unworn item with a body destination, so items outside the saved set
            // are worn too; the BANNER check confirms it.
            foreach (var other in GameAutoPut.ArtifactList.Where(a => a.slot_id == "" && a.dest_slot_id != "" && a.dest_slot_id != "EFFECT").ToList())
                GameAutoPut.ArtifactAction("PUT_ON", other);
            Assert.Contains("BANNER", Wearing(false));

            // Putting set "1" on must leave exactly the saved items worn, so the extra ones are
            // taken off.
            Click("Комплекты", "Одежда", "1", "Надеть");
            Assert.Equal(worn, Wearing(false));
        }

        [Fact]
        public void EffectsSetIsPutBackByArtikul()
        {
            string worn = Wearing(true);
            Click("Комплекты", "Эффекты", "Запомнить надетое");
            // A set saved from the effects menu is stored with type Boat.
            Assert.Equal(GameAutoPut.ComplectType.Boat, Assert.Single(Complect.Load()).Type);
            Click("Комплекты", "Эффекты", "Снять всё");
            Assert.Equal("", Wearing(true));
            Click("Комплекты", "Эффекты", "1", "Надеть");
            Assert.Equal(worn, Wearing(true));
        }
    }
}
