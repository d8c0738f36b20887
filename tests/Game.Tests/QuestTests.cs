/*
 * Tests the quest screen that QuestScreen builds around GuiQuestController and GuiQuestItem. Quest
 * data and claim results go in through SendMessage with the callback names the controller and its
 * rows receive. Milestone and Quest are plain settable implementations of the quest interfaces.
 * Because they are settable, a test can change a milestone's state between calls. Rewards are read
 * from the milestone's JSON reward data and paid into ZombieStore only once a claim comes back
 * Claimed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames.BasicApi.Quests;
using UnityEngine;
using Xunit;

public class QuestTests
{
    [Fact]
    public void NotSignedInTheQuestScreenShowsNoQuests()
    {
        using (new GameWorld())
        {
            // Not signed in, the loading popup is hidden and no rows are made.
            QuestScreen screen = QuestScreen.Open();
            Assert.False(screen.loading.activeSelf);
            Assert.Empty(screen.list.GetComponentsInChildren<GuiQuestItem>());
        }
    }

    [Fact]
    public void AClaimedMilestoneGivesTheCoinsPulsesAndMedkitsOfItsRewardData()
    {
        using (new GameWorld())
        {
            QuestScreen screen = QuestScreen.Open();
            // A finished, unclaimed milestone whose reward data is UTF-8 JSON, with the id and
            // each amount as strings.
            var milestone = new Milestone { CurrentCount = 10, TargetCount = 10, State = MilestoneState.CompletedNotClaimed,
                CompletionRewardData = Encoding.UTF8.GetBytes("{\"id\":\"IDQuest_Bus\",\"coin1\":\"1500\",\"pulses\":\"2\",\"medkits\":\"3\"}") };
            var quests = new List<IQuest> { new Quest { Name = "Q", Description = "", Milestone = milestone, State = QuestState.Completed } };
            // Delivers the list as a quest query result would arrive; one quest gives one row
            // under the list.
            screen.root.SendMessage("GetQuestCallback", quests);
            GuiQuestItem item = screen.list.GetComponentInChildren<GuiQuestItem>();
            // The row's title comes from the reward id, not from Quest.Name "Q". The row shows the
            // coins with a thousands separator, while the confirm popup below shows them plain as
            // "1500".
            Assert.Equal("Bus Crasher", item.transform.Find("Name").GetComponent<TextMesh>().text);
            Assert.Equal("1,500", item.transform.Find("Money").GetComponent<TextMesh>().text);

            // Not signed in, the claim comes back unclaimed: nothing is given yet.
            MainMenu.Tap(MainMenu.Button(item.gameObject, "btn_claim"));
            Assert.True(screen.confirm.activeSelf);
            Assert.Equal("1500", screen.confirm.transform.Find("Money").GetComponent<TextMesh>().text);
            Assert.Equal(0, ZombieStore.instance.FindCurrency("Cash").Stock);

            milestone.State = MilestoneState.Claimed;
            // A Claimed result pays all three amounts: 1500 cash, 2 pulse and 3 repairKit, the
            // medkits going to the repairKit product.
            item.SendMessage("ClaimRewardCallback", milestone);
            Assert.Equal(1500, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.Equal(2, ZombieStore.instance.FindProduct("pulse").Quantity);
            Assert.Equal(3, ZombieStore.instance.FindProduct("repairKit").Quantity);
        }
    }

    class Milestone : IQuestMilestone
    {
        public ulong CurrentCount { get; set; }
        public ulong TargetCount { get; set; }
        public byte[] CompletionRewardData { get; set; }
        public MilestoneState State { get; set; }
    }

    class Quest : IQuest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime ExpirationTime { get; set; }
        public IQuestMilestone Milestone { get; set; }
        public QuestState State { get; set; }
    }

    /// <summary>The quest screen with its row template, opened as GuiManager would open a screen.</summary>
    class QuestScreen
    {
        /// <summary>
        /// Kept so the tests can check what the controller shows and hides.
        /// </summary>
        public GameObject root, loading, list, confirm;

        /// <summary>
        /// Starts the main menu first, so GUI Camera exists for the touch reader. It then builds
        /// the screen in one Engine.Build, activates it and steps once so the controller runs
        /// before the test checks it.
        /// </summary>
        public static QuestScreen Open()
        {
            var s = new QuestScreen();
            GuiQuestController screen = null;
            MainMenu.Start();
            Engine.Build(() =>
            {
                // In front of the menu's screens, with its own touch reader.
                GameObject root = s.root = Scenes.Object("Quests");
                // At z -1 the screen sits in front of the menu's screens, so its own touch reader
                // hits its buttons first.
                root.transform.position = new Vector3(0f, 0f, -1f);
                Scenes.TouchReader(root, GameObject.Find("GUI Camera").GetComponent<Camera>());
                Func<string, GameObject, TextMesh> t = (name, parent) => Scenes.Text(name, parent, "");
                s.loading = Scenes.Object("Loading", root);
                s.list = Scenes.Object("List", root);
                s.confirm = Scenes.Object("Confirm", root);
                // Scenes.Add takes alternating field names and values and wires each object into
                // the controller's field of that name.
                screen = Scenes.Add<GuiQuestController>(root, "loadingpopup", s.loading, "loadingWeel", Scenes.Object("Wheel", s.loading),
                    "_QuestPrefab", Row(root), "_QuestParent", s.list, "QuestAnchor", Scenes.Object("Anchor", root), "_guiQuest", Scenes.Object("Panel", root),
                    "_guiConfirmProduct", s.confirm, "_guiConfirmText", Scenes.Label("Text", s.confirm, "lbl_quest_Reward"),
                    "_labelMedkits", t("Medkits", s.confirm), "_labelPulses", t("Pulses", s.confirm), "_labelMoney", t("Money", s.confirm));
            });
            screen.SetGuiActive(true);
            Engine.Step();
            return s;
        }

        /// <summary>
        /// The row template given to the controller as _QuestPrefab, with every field GuiQuestItem
        /// is given. The Accept sprite gets a BoxCollider so it can be hit, and btn_claim is made
        /// with Scenes.Button so MainMenu.Button can find it by name.
        /// </summary>
        static GameObject Row(GameObject parent)
        {
            GameObject row = Scenes.Object("QuestRow", parent);
            Func<string, TextMesh> t = name => Scenes.Text(name, row, "");
            Func<string, SpriteRenderer> sprite = name => Scenes.Object(name, row).AddComponent<SpriteRenderer>();
            SpriteRenderer accept = sprite("Accept");
            accept.gameObject.AddComponent<BoxCollider>();
            GameObject claim = Scenes.Button(row, "btn_claim");
            claim.AddComponent<SpriteRenderer>();
            Scenes.Add<GuiQuestItem>(row, "_content", Scenes.Object("Content", row), "_name", t("Name"), "_description", t("Description"),
                "_progress", t("Progress"), "_endTime", t("EndTime"), "_progressRender", Scenes.Object("Bar", row).AddComponent<MeshRenderer>(),
                "_icon", sprite("Icon"), "_clockIcon", sprite("Clock"), "_QuestInfo", Scenes.Object("Info", row),
                "LabelMedkits", t("Medkits"), "LabelPulses", t("Pulses"), "LabelMoney", t("Money"), "_btnAccept", accept.gameObject, "_btnClaim", claim);
            return row;
        }
    }
}
