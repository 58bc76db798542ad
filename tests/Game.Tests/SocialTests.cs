using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Area D6: mail, friends, chat and the other social screens. The example's scenes don't hold
/// these screens yet, so each test adds the ones its job uses the way UIScene would hold them.
/// </summary>
public class SocialTests
{
	static UIToggle[] Tabs(MonoBehaviour screen, int group, params string[] handlers)
	{
		return handlers.Select(handler => Scenes.Add<UIToggle>(screen.gameObject, handler, t =>
		{
			t.group = group;
			t.onChange.Add(new EventDelegate(screen, handler));
		})).ToArray();
	}

	static T[] Widgets<T>(MonoBehaviour screen, string name, int count) where T : Component
	{
		return Enumerable.Range(0, count).Select(i => Scenes.Add<T>(screen.gameObject, name + i)).ToArray();
	}

	/// <summary>
	/// The line that lists the rewards a claim gave.
	/// </summary>
	static FightRatioItems AddRewardLine()
	{
		GameObject line = Scenes.Inactive(GameObject.Find("UIRoot"), "FightRatioItems");
		line.AddComponent<Animation>();
		FightRatioItems items = Scenes.With<FightRatioItems>(line, f => f.items_FightRatioLabel = Enumerable.Range(0, 6).Select(i => Scenes.Add<UILabel>(line, "Item" + i)).ToArray());
		line.SetActive(true);
		return items;
	}

	static MailUI AddMail()
	{
		LobbyParts.Need<LinkObjects>("LinkObjects");
		LobbyParts.Need<CommonUI>("CommonUI", common => common._stages = Enumerable.Range(0, 9).Select(i => Scenes.Inactive(common.gameObject, "Stage" + i)).ToArray());
		GameObject slot = Engine.CreatePrefab("Prefabs/MailUISlot");
		Scenes.With<MailUISlot>(slot);
		return Scenes.Add<MailUI>(GameObject.Find("UIRoot"), "MailUI", mail =>
		{
			mail._stages = Widgets<UIWidget>(mail, "Stage", 3).Select(w => w.gameObject).ToArray();
			mail._tabs = Tabs(mail, 2, "OnClickTab1", "OnClickTab2", "OnClickTab3", "OnClickTab4");
			mail._tabNewSprites = Widgets<UISprite>(mail, "New", 4);
			mail._tabHaveSprites = Widgets<UISprite>(mail, "Have", 4);
			mail._staticLabels = Widgets<UILabel>(mail, "Static", 12);
			mail._slotPrefab = slot;
		});
	}

	static MailUISlot[] ShownSlots(MailUI mail)
	{
		return mail._slotTable.GetComponentsInChildren<MailUISlot>().Where(s => s.gameObject.activeSelf).ToArray();
	}

	/// <summary>
	/// D6.1: the lobby's reward button opens the mail box, which asks for the mail counts and lists
	/// the first tab's mail; claiming one mail sends its uid, hides it and shows what it gave;
	/// claiming all sends the tab and hides every mail the server names.
	/// </summary>
	[Fact]
	public void MailIsListedAndClaimedOneByOneOrAll()
	{
		using (GameSession s = new GameSession())
		{
			MailInfo[] mails =
			{
				new MailInfo { uid = 11, sender_name = "Ana", table_type = (int)MailUI.TableType.kItem, table_id = 3001, count = 500, msg_type = 1, recv_time = -1 },
				new MailInfo { uid = 12, sender_name = "Bo", table_type = (int)MailUI.TableType.kItem, table_id = 3002, count = 5, msg_type = 1, recv_time = -1 },
				new MailInfo { uid = 13, sender_name = "Cy", table_type = (int)MailUI.TableType.kItem, table_id = 3002, count = 7, msg_type = 1, recv_time = -1 },
			};
			LobbyParts.Serve(s, (name, body) =>
				name == "mail_new" ? new S2C_Mail_New { mail_state = new[] { 2, 0, 0, 0 } }
				: name == "mail_list" ? new S2C_Mail_List { mail_infos = mails }
				: name == "mail_fetch" ? new S2C_Mail_Fetch { recv_uid = 11, table_type = (int)MailUI.TableType.kItem, table_id = 3001 }
				: name == "mail_fetchall" ? (object)new S2C_Mail_FetchAll { recv_uids = new[] { 12, 13 } } : null);
			MailUI mail = AddMail();
			FightRatioItems rewards = AddRewardLine();
			s.Frames(2);

			TownLobbyUI.Instance.OnClickRewardButton();
			s.Request("mail_new");
			Assert.Equal("kGift", (string)s.Request("mail_list")["mail_type"]);
			Assert.True(s.RunUntil(() => ShownSlots(mail).Length == 3), "the mail was not listed");
			Assert.Equal(TopInfoUI.TopInfoUIState.kMailUI, TopInfoUI.Instance._state);
			Assert.True(mail._tabNewSprites[0].enabled);
			MailUISlot gold = ShownSlots(mail)[0];
			Assert.Equal("Ana sent you 500 Gold", gold._contextLabel.text);

			int userInfos = LobbyParts.Count(s, "user_info");
			gold.OnClickFetchButton();
			Assert.Equal(11, (int)s.Request("mail_fetch")["uid"]);
			Assert.True(s.RunUntil(() => ShownSlots(mail).Length == 2), "the claimed mail still shows");
			Assert.Equal("Gold x500", rewards.items_FightRatioLabel[0].text);
			s.Request("user_info", userInfos);

			mail.Send_C2S_Mail_FetchAll();
			Assert.Equal("kGift", (string)s.Request("mail_fetchall")["mail_type"]);
			Assert.True(s.RunUntil(() => ShownSlots(mail).Length == 0), "claimed mail still shows");
			Assert.Equal("All mail claimed", MessageBoxUI.Instance._message.text);
			Assert.False(mail._fetchAllButton.isEnabled);
			Assert.Empty(LobbyParts.JobExceptions(s));
		}
	}
}
