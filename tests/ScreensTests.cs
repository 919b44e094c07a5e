using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static TestUtil;

// Records, free-run race bar and start, map menu, freemium popup, rewards box.
public class ScreensTests
{
	public static T Add<T>(string sName, Transform parent) where T : Component
	{
		GameObject go = new GameObject(sName);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static EntryChoice Choice(string sName, Transform parent, int nCount)
	{
		EntryChoice choice = new EntryChoice { m_text = Add<SpriteText>(sName, parent), nChoiceCount = nCount };
		choice.m_leftBtn = Add<UIButton>("Left", choice.m_text.transform);
		choice.m_rightBtn = Add<UIButton>("Right", choice.m_text.transform);
		return choice;
	}

	static RecordsPopup MakeRecords()
	{
		RecordsPopup records = new GameObject("Records").AddComponent<RecordsPopup>();
		records.m_trackChoice = Choice("Track", records.transform, ScoreData.TRACK_COUNT);
		records.m_difficultyChoice = Choice("Difficulty", records.transform, ScoreData.DIFFICULTY_COUNT);
		records.m_titleTextArray = new[] { Add<SpriteText>("Rank", records.transform), Add<SpriteText>("Name", records.transform), Add<SpriteText>("Score", records.transform) };
		records.m_LeaderBoardBtn = Add<UIButton>("LeaderBoard", records.transform);
		EngineHost.Frame();
		return records;
	}

	[Fact]
	public void RecordsChoicesWrapTableFromSaveAndLeaderBoardOnIPhoneOnly()
	{
		EngineHost.Reset();
		TestUtil.Boot(SceneMode.Menu);
		Assert.False(MakeRecords().m_LeaderBoardBtn.gameObject.active);
		lwLeaderBoard.ShownLeaderBoards.Clear();
		Ctx.GetSaveGame().scoreData.entries[9 + ScoreData.TRACK_COUNT][1] = new ScoreEntry { sName = "Me", nScore = 1234567, bIsPlayerScore = true };
		GameContext.IPHONE_VERSION = true;
		RecordsPopup records;
		try
		{
			records = MakeRecords();
		}
		finally
		{
			GameContext.IPHONE_VERSION = false;
		}
		SpriteText track = records.m_trackChoice.m_text, diff = records.m_difficultyChoice.m_text;
		Assert.Equal("Conflict 1", track.Text);
		Click(records.m_trackChoice.m_leftBtn);
		Assert.Equal("Conflict 10", track.Text);
		Click(records.m_trackChoice.m_rightBtn);
		Click(records.m_trackChoice.m_rightBtn);
		Assert.Equal("Conflict 2", track.Text);
		Click(records.m_trackChoice.m_leftBtn);
		Click(records.m_trackChoice.m_leftBtn);
		Click(records.m_difficultyChoice.m_rightBtn);
		Assert.Equal("Normal", diff.Text);
		GameConfig cfg = GameSingleton.Instance.config;
		ScoreEntry[] table = Ctx.GetSaveGame().scoreData.entries[9 + ScoreData.TRACK_COUNT];
		for (int nRow = 0; nRow < ScoreData.MAX_ENTRIES; ++nRow)
		{
			SpriteText name = records.transform.Find("Name/value_1_" + nRow).GetComponent<SpriteText>();
			Assert.Equal("" + (nRow + 1), records.transform.Find("Rank/value_0_" + nRow).GetComponent<SpriteText>().Text);
			Assert.Equal(table[nRow].sName, name.Text);
			Assert.Equal(GameContext.ValToScore(table[nRow].nScore), records.transform.Find("Score/value_2_" + nRow).GetComponent<SpriteText>().Text);
			Assert.Equal(nRow == 1 ? cfg.m_userScoreColor : cfg.m_aiScoreColor, name.color);
		}
		Assert.Equal("1,234,567", records.transform.Find("Score/value_2_1").GetComponent<SpriteText>().Text);
		Click(records.m_difficultyChoice.m_leftBtn);
		Click(records.m_difficultyChoice.m_leftBtn);
		Assert.Equal("Hard", diff.Text);
		Click(records.m_LeaderBoardBtn);
		Assert.Equal(new[] { GameSingleton.GetLeaderBoardID(9, 2) }, lwLeaderBoard.ShownLeaderBoards);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RaceBarPlacesSlidesAndAClickedRaceLoadsTheRace()
	{
		// The window narrowed to -280..280 (placements at +-300, end pieces 20 wide): the bar, 500 + 230 long, slides.
		Transform scene = LoadMenu(true, prefab =>
		{
			GameSingleton.Instance.config.trackOrderArray = new[] { 2, 0, 1 };
			prefab.Find("Map/RaceBar/LeftPlacement").localPosition = Vector3.left * 300;
			prefab.Find("Map/RaceBar/RightPlacement").localPosition = Vector3.right * 300;
		});
		Transform bar = scene.Find("Map/RaceBar");
		int[] order = { 2, 0, 1 };
		for (int i = 0; i < 3; ++i)
		{
			Assert.Equal(Vector3.zero, bar.Find("Slots/" + order[i] + "/Race" + i).localPosition);
		}
		UIButton left = bar.Find("Left").GetComponent<UIButton>(), right = bar.Find("Right").GetComponent<UIButton>();
		Assert.Equal(-280f, bar.localPosition.x);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, left.controlState);
		Click(right, 1f / 30f, POINTER_INFO.INPUT_EVENT.PRESS);
		Assert.Equal(-280f - 100f - 10f, bar.localPosition.x, 3);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, left.controlState);
		EngineHost.Run(1f);
		Assert.Equal(-450f, bar.localPosition.x);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, right.controlState);
		Click(left, 1f, POINTER_INFO.INPUT_EVENT.PRESS);
		Assert.Equal(-280f, bar.localPosition.x);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, right.controlState);

		EngineHost.RegisterScene("Race", () => { });
		Click("Solo/1_Play");
		Click("Play/Solo");
		Click("Map/RaceBar/Slots/1/Race2", 0.5f);
		Assert.Equal(2, Ctx.selectedRace);
		Assert.Equal(RaceMode.FreeRun, Ctx.raceMode);
		Assert.Equal("", Application.loadedLevelName);
		EngineHost.Run(1f);
		Assert.Equal("Race", Application.loadedLevelName);
		Assert.NotNull(GameSingleton.Instance.assetHolder.GetFreeRunConfig(Ctx.selectedRace));
	}

	[Fact]
	public void MapMenuButtonsLoadTheirScenes()
	{
		EngineHost.Reset();
		TestUtil.Boot(SceneMode.Menu);
		string[] scenes = { "kev_editor", "track_03", "track_04" };
		for (int i = 0; i < scenes.Length; ++i)
		{
			MapMenu map = new GameObject("MapMenu").AddComponent<MapMenu>();
			map.ButtonArray = new UIActionBtn[] { Add<UIActionBtn>("0", map.transform), Add<UIActionBtn>("1", map.transform), Add<UIActionBtn>("2", map.transform) };
			EngineHost.Frame();
			Click(map.ButtonArray[i], 0.1f);
			Assert.Equal(scenes[i], Application.loadedLevelName);
		}
	}

	static Freemium MakeFreemium()
	{
		Freemium f = new GameObject("Freemium").AddComponent<Freemium>();
		f.m_menuBtn = Add<UIButton>("Menu", f.transform);
		f.m_psPopup = Add<PackedSprite>("Popup", f.transform);
		f.m_backBtn = Add<UIButton>("Back", f.m_psPopup.transform);
		f.m_buyBtn = Add<UIButton>("Buy", f.m_psPopup.transform);
		f.m_restoreBtn = Add<UIButton>("Restore", f.m_psPopup.transform);
		EngineHost.Frame();
		return f;
	}

	[Fact]
	public void FreemiumPopupOpensBuysRestoresTheGameStaysFreeAndThePopupClosesAgain()
	{
		EngineHost.Reset();
		TestUtil.Boot(SceneMode.Menu);
		iOSTools.ActivityIndicatorRequests.Clear();
		Freemium f = MakeFreemium();
		Assert.False(f.m_psPopup.gameObject.active);
		Click(f.m_menuBtn);
		Assert.True(f.m_psPopup.gameObject.active && f.m_psPopup.renderer.enabled);
		Click(f.m_backBtn);
		Assert.False(f.m_psPopup.gameObject.active || f.m_psPopup.renderer.enabled);

		Click(f.m_menuBtn);
		Click(f.m_buyBtn);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, f.m_restoreBtn.controlState);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, f.m_backBtn.controlState);
		// The store's answer comes back by name to the object InAppPurchase was given; here it is unpaid.
		Assert.Equal(-1, InAppPurchase.GetTransactionResult());
		GameObject.Find("Freemium").SendMessage("IAPTransactionEnded", "FireForget_FullVersion");
		Assert.True(GameContext.IsFreemiumVersion());
		Assert.False(f.m_psPopup.gameObject.active);
		Click(f.m_menuBtn);
		Click(f.m_backBtn);
		Assert.False(f.m_psPopup.gameObject.active);

		Object.Destroy(f.gameObject);
		EngineHost.Frame();
		f = MakeFreemium();
		Click(f.m_menuBtn);
		Click(f.m_restoreBtn);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, f.m_buyBtn.controlState);
		f.IAPRestoreCompletedTransactionEnded("");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, f.m_buyBtn.controlState);
		Assert.True(GameContext.IsFreemiumVersion());
		Assert.False(f.m_psPopup.gameObject.active);
		Assert.Equal(new[] { true, false, true, false }, iOSTools.ActivityIndicatorRequests);
	}

	[Fact]
	public void RewardsReplaceTheEndBoxThenShowInTurnPacked()
	{
		EngineHost.Reset();
		TestUtil.Boot(SceneMode.Menu);
		EndBoxTexts end = new GameObject("EndingPanel").AddComponent<EndBoxTexts>();
		GameObject panel = Add<PackedSprite>("EndBoxPanel", end.transform).gameObject;
		RewardsBoxtexts box = Add<RewardsBoxtexts>("RewardsBox", end.transform);
		box.EndMenuButton = Add<UIButton>("EndMenu", box.transform);
		box.m_RewardsTitle = Add<SpriteText>("Title", box.transform);
		string[] titles = { "cash", "bonus", "stars", "time" };
		box.m_RewardsTitleArray = new SpriteText[4];
		box.m_RewardsArray = new SpriteText[4];
		for (int i = 0; i < 4; ++i)
		{
			box.m_RewardsTitleArray[i] = Add<SpriteText>("T" + i, box.transform);
			box.m_RewardsTitleArray[i].text = titles[i];
			box.m_RewardsArray[i] = Add<SpriteText>("V" + i, box.transform);
		}
		SpriteText[] t = box.m_RewardsTitleArray, v = (SpriteText[])box.m_RewardsArray.Clone();
		box.gameObject.SetActiveRecursively(false);

		box.StartCoroutine(box.ShowRewardsMenu(new List<string> { "100", null, "3" }));
		Assert.False(panel.active);
		Assert.True(box.gameObject.active);
		Assert.False(box.EndMenuButton.gameObject.active);
		Assert.Equal(0f, box.m_RewardsTitle.color.a);
		EngineHost.Run(0.3f);
		Assert.Equal(1f, box.m_RewardsTitle.color.a);
		Assert.True(box.EndMenuButton.gameObject.active);
		EngineHost.Run(1f);
		Assert.Equal(lwLangManager.GetInstance().GetString("str_end_cash"), t[0].text);
		Assert.Equal(lwLangManager.GetInstance().GetString("str_end_stars"), t[1].text);
		Assert.Equal(new[] { "100", "3" }, new[] { v[0].text, v[1].text });
		Assert.Equal(new[] { 1f, 0f, 0f }, new[] { t[0].color.a, v[0].color.a, t[1].color.a });
		EngineHost.Run(0.75f);
		Assert.Equal(new[] { 1f, 0f }, new[] { v[0].color.a, t[1].color.a });
		EngineHost.Run(2f);
		Assert.Equal(new[] { 1f, 1f, 0f, 0f }, new[] { t[1].color.a, v[1].color.a, t[2].color.a, v[2].color.a });

		// Shown again: the titles come from their keys again, and every value sprite is still the box's.
		box.StartCoroutine(box.ShowRewardsMenu(new List<string> { "5", "6", "7" }));
		EngineHost.Run(5.5f);
		Assert.Equal(new[] { "Cash", "Bonus", "Stars" }, new[] { t[0].text, t[1].text, t[2].text });
		Assert.Equal(new[] { "5", "6", "7" }, new[] { v[0].text, v[1].text, v[2].text });
		Assert.Equal(new[] { 1f, 1f, 0f }, new[] { v[2].color.a, t[2].color.a, t[3].color.a });
		Assert.Empty(EngineHost.Exceptions);
	}
}
