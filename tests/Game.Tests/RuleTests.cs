// The rules of the project's own classes that the game rests on, one group per class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RuleTests
	{
		[Fact]
		public void MessengerCallsTheListenersOfAnEventAndRefusesAnotherSignature()
		{
			List<string> heard = new List<string>();
			// The two listeners write different text, so the list shows which one ran and in what
			// order.
			Callback<int, bool> first = (n, b) => heard.Add("first " + n + " " + b);
			Callback<int, bool> second = (n, b) => heard.Add("second " + n);
			Messenger.AddListener("RuleTest", first);
			Messenger.AddListener("RuleTest", second);
			// Both listeners run, in the order they were added.
			Messenger.Broadcast("RuleTest", 5, true);
			Messenger.RemoveListener("RuleTest", first);
			Messenger.Broadcast("RuleTest", 6, false);
			// After first is removed, only second hears the broadcast of 6.
			Assert.Equal(new[] { "first 5 True", "second 5", "second 6" }, heard);
			// Once an event has listeners of the signature (int, bool), adding or broadcasting
			// with another signature throws.
			Assert.Throws<InvalidOperationException>(() => Messenger.AddListener<int>("RuleTest", n => { }));
			Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("RuleTest", 7));
			Messenger.RemoveListener("RuleTest", second);
			// With no listeners left, a broadcast with a different signature no longer throws and
			// reaches no one.
			Messenger.Broadcast("RuleTest", 8); // nobody listens any more
			Assert.Equal(3, heard.Count);
		}

		[Fact]
		public void PlayerDataOptionsAndTutorialFlagsAreBroadcastAndKeptAcrossARestart()
		{
			using (TestGame game = new TestGame(tutorials: true))
			{
				int changed = 0;
				List<string> options = new List<string>();
				Callback onData = () => changed++;
				Callback<GameSettings.Options, object> onOption = (o, v) => options.Add(o + "=" + (bool)v);
				Messenger.AddListener("OnDataChanged", onData);
				Messenger.AddListener("OnOptionChanged", onOption);
				// The arguments end up as Balance, BalanceInGames, Score, BestScore and GameCoins,
				// in that order, as the check after the restart shows.
				PlayerInfo.Instance.SetData(100, 150, 40, 40, 7);
				// With -1 the best score stays 40, while the other four values are replaced.
				PlayerInfo.Instance.SetData(90, 160, 20, -1, 3); // -1: not a new best
				GameSettings.Instance.SetBoolOption(GameSettings.Options.MUSIC_MUTE, true);
				Assert.True(GameSettings.Instance.IsPlayHeapTutorial); // a new player sees the tutorials
				GameSettings.Instance.IsPlayHeapTutorial = false;
				Messenger.RemoveListener("OnDataChanged", onData);
				Messenger.RemoveListener("OnOptionChanged", onOption);
				// Each SetData broadcasts OnDataChanged once. The option change broadcasts
				// OnOptionChanged, and setting a tutorial flag adds nothing to that list.
				Assert.Equal(2, changed);
				Assert.Equal(new[] { "MUSIC_MUTE=True" }, options);

				game.Restart();
				PlayerInfo p = PlayerInfo.Instance;
				// After the restart all five values come from the second SetData call, with the
				// best score kept at 40.
				Assert.Equal(new[] { 90, 160, 20, 40, 3 }, new[] { p.Balance, p.BalanceInGames, p.Score, p.BestScore, p.GameCoins });
				Assert.True(GameSettings.Instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE));
				// An option that was never set reads as false.
				Assert.False(GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE));
				Assert.False(GameSettings.Instance.IsPlayHeapTutorial);
				// Only the flag that was cleared changed, and the other tutorial flags are kept
				// on.
				Assert.True(GameSettings.Instance.IsPlayToxicTutorial);
			}
		}

		[Fact]
		public void MiniJsonRoundTripsValuesKeepsWholeNumbersIntAndRefusesBadText()
		{
			Hashtable table = new Hashtable
			{
				{ "text", "quote \" slash \\ / line\n tab\t bell\u0007 \u00e9" }, { "n", 42 }, { "neg", -7 }, { "big", 3000000000L },
				{ "real", 0.25 }, { "yes", true }, { "none", null }, { "list", new ArrayList { 1, "a", new Hashtable() } },
				{ "bins", new[] { "Food", "Glass" } }
			};
			// Encodes the table and decodes it again, so every check below compares a value with
			// its round-trip copy.
			Hashtable back = (Hashtable)MiniJSON.jsonDecode(MiniJSON.jsonEncode(table));
			Assert.Equal(table["text"], back["text"]);
			// A whole number that fits decodes as int, not as long or double.
			Assert.IsType<int>(back["n"]);
			// 3000000000 is larger than int.MaxValue (2147483647), so it comes back as long, while
			// 0.25 stays double.
			Assert.Equal(new object[] { 42, -7, 3000000000L, 0.25, true }, new[] { back["n"], back["neg"], back["big"], back["real"], back["yes"] });
			// A null value keeps its key in the decoded table.
			Assert.True(back.Contains("none") && back["none"] == null);
			Assert.Equal(new object[] { 1, "a" }, ((ArrayList)back["list"]).GetRange(0, 2).ToArray());
			// A string array is encoded as a JSON list, which arrayListFromJson and asList turn
			// back into strings.
			Assert.Equal(new[] { "Food", "Glass" }, MiniJsonExtensions.arrayListFromJson(MiniJSON.jsonEncode(back["bins"])).asList<string>());
			Assert.Equal("é\n", MiniJSON.jsonDecode(" \"\\u00e9\\n\" "));
			// A number written with an exponent decodes as a double.
			Assert.Equal(1000.0, MiniJSON.jsonDecode("1e3"));
			foreach (string bad in new[] { "", "{\"a\":1", "[1,]", "{\"a\" 1}", "tru", "\"open", "1 2", "{'a':1}", "\"\\u12\"" })
				Assert.Null(MiniJSON.jsonDecode(bad));
			// A JSON list where an object is expected gives null.
			Assert.Null("[1]".toObject<Item>());
		}

		static Product NoAds()
		{
			// Built anew on each call, so a test can change one copy and keep the other as it was.
			return new Product
			{
				sku = "noads", qty = 1, type = "noads", externalPrice = new ExternalPrice { sku = "extras.noads", quantity = 2.49f },
				price_currency = "EUR", items = new[] { new Item { sku = "coin", quantity = 500 } }, title = "No \"Ads\"", categories = { "noads" }
			};
		}

		[Fact]
		public void ProductsSurviveTheirSavedJsonAndANewCatalogueKeepsWhatWasBoughtAndTheStorePrice()
		{
			ProductsCache cache = new ProductsCache { lastUpdate = 2, products = new[] { NoAds(), new Product { sku = "bin_food_02", internalPrice = 300 } } };
			string saved = MiniJSON.jsonEncode(cache);
			ProductsCache back = saved.toObject<ProductsCache>();
			// Encoding the decoded cache gives the same text, so no field is lost or reordered.
			Assert.Equal(saved, MiniJSON.jsonEncode(back));
			Assert.Equal(2.49f, back.GetBySKU("noads").externalPrice.quantity);
			Assert.Equal(500, back.GetBySKU("noads").items[0].quantity);
			Assert.Null(back.GetBySKU("bin_food_02").externalPrice);
			// With qty 1 the product counts as bought. A product with the default qty, or a sku
			// that is not in the cache, does not.
			Assert.True(back.IsProductBought("noads"));
			Assert.False(back.IsProductBought("bin_food_02"));
			Assert.False(back.IsProductBought("nothing"));

			// The server's catalogue: nothing bought, no store price yet, one product new, one gone.
			Product noAds = NoAds();
			noAds.qty = 0;
			noAds.price_currency = "";
			noAds.externalPrice.quantity = 2.99f;
			Product coins = new Product { sku = "coins_tier1", externalPrice = new ExternalPrice { sku = "coins.tier1", quantity = 0.99f } };
			// For a product that is in both lists, the cache keeps its bought count, its currency
			// and its store price from before. A product that is only in the new list is added as
			// it comes, and one missing from it is removed.
			back.SetProducts(new[] { noAds, coins });
			Assert.True(back.IsProductBought("noads"));
			Assert.Equal("EUR", back.GetBySKU("noads").price_currency);
			Assert.Equal(2.49f, back.GetBySKU("noads").externalPrice.quantity);
			Assert.Null(back.GetBySKU("coins_tier1").price_currency);
			Assert.Null(back.GetBySKU("bin_food_02"));
		}

		static void Send<T>(string url, Request req, List<object> answers) where T : JsonInterface, new()
		{
			// Success and failure both append to the same list, a decoded response or an error
			// string, so the order of the list shows which calls failed.
			NetworkController.Instance.GenericSend<T>(req, url, r => answers.Add(r), e => answers.Add(e));
			// Two frames let the request finish and its callback run before the caller checks the
			// answers.
			Engine.Frame();
			Engine.Frame();
		}

		[Fact]
		public void NetworkDecodesTheServersAnswersAndFailsOnAnHttpErrorOrBadJson()
		{
			using (TestGame game = new TestGame())
			{
				List<object> answers = new List<object>();
				Request req = NetworkController.Instance.CreateRequest();
				req.AddField("z", 0);
				Send<ShopResponse>(NetworkController.BASE_URL + "shop", req, answers);
				ShopResponse shop = (ShopResponse)answers.Single();
				// The shop answers with code 200, time 2 and five products.
				Assert.Equal(new[] { 200, 2, 5 }, new[] { shop.code, shop.time, shop.products.Length });
				Assert.Equal("extras.noads", shop.products.Single(p => p.sku == "noads").externalPrice.sku);

				req = NetworkController.Instance.CreateRequest();
				req.AddField("signedData", "{\"productId\":\"extras.noads\"}");
				req.AddField("signature", "signed");
				// The product id inside signedData is answered with the catalogue sku noads and
				// the store sku extras.noads.
				Send<ShopPurchaseResponse>(NetworkController.BASE_URL + "shop/google/validate", req, answers);
				ShopPurchaseResponse bought = (ShopPurchaseResponse)answers[1];
				Assert.Equal("200 noads extras.noads", bought.code + " " + bought.sku + " " + bought.externalSku);

				// A request without signedData fails with the HTTP status text as its error.
				Send<ShopPurchaseResponse>(NetworkController.BASE_URL + "shop/google/validate", NetworkController.Instance.CreateRequest(), answers);
				Assert.Equal("400 Bad Request", answers[2]);

				// A server that answers with a web page.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				using (HttpListener page = new HttpListener())
				{
					page.Prefixes.Add(url);
					page.Start();
					// Serves a single request in the background with an HTML page instead of JSON.
					Task.Run(() =>
					{
						HttpListenerContext c = page.GetContext();
						byte[] html = Encoding.UTF8.GetBytes("<html>busy</html>");
						c.Response.OutputStream.Write(html, 0, html.Length);
						c.Response.Close();
					});
					Send<ShopResponse>(url + "shop", NetworkController.Instance.CreateRequest(), answers);
				}
				// A body that is not valid JSON fails with the body added to the error.
				Assert.Equal("bad answer: <html>busy</html>", answers[3]);
				// Four answers in all show that each request called back exactly once.
				Assert.Equal(4, answers.Count);
			}
		}

		[Fact]
		public void PopupStackClosesTheTopmostTakesTheBlockerFromAnywhereAndAnswersAConfirm()
		{
			using (TestGame game = new TestGame())
			{
				PopupStack stack = PopupStack.Instance;
				stack.ShowMessage("hello");
				GameObject message = PopupStack.CurrentPopup;
				stack.ShowBlocker();
				// A second ShowBlocker does not add another blocker, as the check on BlockerPopup
				// instances shows.
				stack.ShowBlocker();
				GameObject blocker = PopupStack.CurrentPopup;
				int yes = 0, no = 0;
				stack.ShowConfirm("constExitApplication", "", "constNo", "constYes", () => no++, () => yes++, true);
				GameObject confirm = PopupStack.CurrentPopup;
				Assert.Single(game.Scene.Root.GetComponentsInChildren<BlockerPopup>());
				// The confirmation opened later is drawn above the blocker.
				Assert.True(confirm.GetComponent<UIPanel>().depth > blocker.GetComponent<UIPanel>().depth);

				// The blocker is below the confirmation and is still taken out of the stack. After
				// a wait its object is destroyed.
				stack.HideBlocker();
				game.Do("wait 1");
				Assert.True(blocker == null);
				Assert.Same(confirm, PopupStack.CurrentPopup);
				Assert.Contains("touched ConfirmPopup(Clone)/Yes", game.Do("tap ConfirmPopup(Clone)/Yes"));
				// Yes runs the last callback passed to ShowConfirm and not the one before it.
				Assert.Equal(new[] { 1, 0 }, new[] { yes, no });
				// Closing the confirmation brings back the message it covered.
				Assert.Same(message, PopupStack.CurrentPopup);
				stack.ClosePopup();
				Assert.Null(PopupStack.CurrentPopup);
				game.Do("wait 1");
				// After the last popup closes and a wait, no popup objects are left under the
				// scene root.
				Assert.Empty(game.Scene.Root.GetComponentsInChildren<Popup>());
			}
		}

		[Fact]
		public void TrashItemsAreFreshCopiesOfTheUnlockedOnesAndAToxicOrHeapComesOnceWhenDue()
		{
			using (TestGame game = new TestGame())
			{
				TrashItemManager items = TrashItemManager.Instance;
				// A fixed seed makes the 200 draws the same on every run.
				UnityEngine.Random.seed = 3;
				HashSet<string> dealt = new HashSet<string>();
				for (int i = 0; i < 200; i++)
					dealt.Add(items.GetConfigTrashItem().sku);
				// A new player gets only the five _01 items, one per ordinary trash type.
				Assert.Equal(new[] { "item_food_01", "item_glass_01", "item_metal_01", "item_paper_01", "item_plastic_01" }, dealt.OrderBy(s => s));

				items.isMakeToxic = items.isMakeHeap = true;
				// With both flags set, the next draw is toxic, then heap, and each flag is cleared
				// after its item is drawn.
				Assert.Equal(TrashType.Toxic, items.GetConfigTrashItem().typeOfTrash);
				Assert.Equal(TrashType.Heap, items.GetConfigTrashItem().typeOfTrash);
				Assert.False(items.isMakeToxic || items.isMakeHeap);
				Assert.NotEqual(TrashType.Toxic, items.GetConfigTrashItem().typeOfTrash);

				// The returned config is changed here, and the next lines show that the manager's
				// own data is not affected.
				TrashItemConfig food = items.GetConfigTrashItem(TrashType.Food);
				food.coins = 99;
				food.typeOfTrash = TrashType.Heap;
				Func<TrashType, string> newest = t => { TrashItemConfig c = items.GetConfigTrashItem(t); return c.sku + " " + c.coins + " " + c.typeOfTrash; };
				// A fresh lookup still gives item_food_01 with 1 coin and type Food.
				Assert.Equal("item_food_01 1 Food", newest(TrashType.Food));
				items.SetItem("item_food_02");
				items.SetItem("item_food_02");
				items.SetItem("no_such_item");
				// Setting item_food_02 twice has the effect of setting it once, and an unknown sku
				// is ignored without an error.
				Assert.Equal("item_food_02 2 Food", newest(TrashType.Food));
				// Toxic has one fixed item that gives no coins.
				Assert.Equal("item_toxic 0 Toxic", newest(TrashType.Toxic));
			}
		}

		static void RunUntil(Func<bool> done, Action eachFrame)
		{
			// At most 900 frames. The check runs after every frame, so a popup that appears for a
			// single frame still fails the test.
			for (int f = 0; f < 900 && !done(); f++)
			{
				Engine.Frame();
				eachFrame();
			}
			Assert.True(done());
		}

		[Fact]
		public void ATutorialWaitsForItsTargetOnScreenWithNoPopupOpenAndDropsATargetThatLeft()
		{
			using (TestGame game = new TestGame())
			{
				UnityEngine.Random.seed = 1;
				game.Do("tap Play", "wait 1");
				GameSettings.Instance.IsPlayToxicTutorial = GameSettings.Instance.IsPlayHeapTutorial = true;
				// Items still above 1.05, lowest first, so the two chosen are the next two to come
				// down.
				TrashItem[] above = game.Scene.Columns.SelectMany(c => c.GetComponentsInChildren<TrashItem>())
					.Where(i => i.transform.position.y > 1.05f).OrderBy(i => i.transform.position.y).ToArray();
				TrashItem gone = above[0], target = above[1];
				gone.configurate = TrashItemManager.Instance.GetConfigTrashItem(TrashType.Toxic);
				target.configurate = TrashItemManager.Instance.GetConfigTrashItem(TrashType.Heap);
				TutorialController.Instance.ToxicTutorial(gone.transform);
				TutorialController.Instance.HeapTutorial(target.transform);
				// Switched off for one frame, the toxic tutorial's target no longer counts, even
				// though the same object is active again afterwards.
				gone.gameObject.SetActive(false); // back to the pool, and out again as another item
				Engine.Frame();
				gone.gameObject.SetActive(true);

				// While the target comes down to 0.95 no popup opens, so the tutorial is still
				// waiting for its target.
				RunUntil(() => target.transform.position.y < 0.95f, () => Assert.Null(PopupStack.CurrentPopup));
				PopupStack.Instance.ShowMessage("hello");
				// With another popup open, the tutorial waits instead of opening on top of it.
				RunUntil(() => target.transform.position.y < 0.8f, () => Assert.Null(PopupStack.CurrentPopup.GetComponent<TutorialPopup>()));
				PopupStack.Instance.ClosePopup();
				Engine.Frame();
				// One frame after the message closes the tutorial opens, freezes the round and
				// clears only the heap flag. The toxic flag stays on because its target left.
				Assert.NotNull(PopupStack.CurrentPopup.GetComponent<TutorialPopup>());
				Assert.Equal(0, Time.timeScale);
				Assert.False(GameSettings.Instance.IsPlayHeapTutorial);
				Assert.True(GameSettings.Instance.IsPlayToxicTutorial);
			}
		}

		[Fact]
		public void AnAchievementIsReportedOnceWhenItsSavedCounterReachesTheGoal()
		{
			using (TestGame game = new TestGame())
			{
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.COINS, 600);
				// 600 coins are short of the 1000 goal, so nothing is reported.
				Assert.Empty(Social.Progress);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.COINS, 600);
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.BinLevel, 6);
				// 1200 coins pass the 1000 goal, and bin level 6 reports the level 3 goal as well
				// as level 6.
				Assert.Equal(new[] { "achievement_1000_coins", "achievement_bin_level_3", "achievement_bin_level_6" }, Social.Progress.Keys.OrderBy(k => k));
				Assert.All(Social.Progress.Values, v => Assert.Equal(100, v));

				game.Restart();
				// The counter is saved, so it is still 1200 after the restart.
				Assert.Equal(1200, AchievementsManager.Instance.GetParameterValue(AchievementParameters.COINS));
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.COINS, 600);
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.BinLevel, 6);
				// Goals that were already reached are not reported again, even though the counter
				// rises and the level is set again.
				Assert.Empty(Social.Progress);
			}
		}

		[Fact]
		public void AnAnalyticsEventCarriesTheValuesOfItsParameters()
		{
			ParametrProcessor.UserScore = 120;
			ParametrProcessor.GameEndWithBattery = true;
			ParametrProcessor.UpgradeName = "bin_food_02";
			ParametrProcessor.GameDurationSec = 12.5;
			// Each listed parameter takes its value from the ParametrProcessor field of the same
			// name, and the values are written in the order of the list.
			AnaliticsManager.Instance.LogEvent("END_GAME", new List<AnaliticsParameters> { AnaliticsParameters.UserScore,
				AnaliticsParameters.GameEndWithBattery, AnaliticsParameters.UpgradeName, AnaliticsParameters.GameDurationSec });
			Assert.Equal("logEvent END_GAME {UserScore=120, GameEndWithBattery=True, UpgradeName=bin_food_02, GameDurationSec=12.5}", FlurryAndroid.Sent.Last());
			// Every parameter name must have a matching field, or LogEvent would have no value to
			// send for it.
			Assert.All(Enum.GetNames(typeof(AnaliticsParameters)), n => Assert.NotNull(typeof(ParametrProcessor).GetField(n)));
		}
	}
}
