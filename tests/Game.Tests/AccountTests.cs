/*
 * Drives the account pages with simulated IMGUI input and checks the text they draw. It covers the
 * login page's greeting, logout, play and fifteen-second autostart; the login, reset and
 * registration forms and their validation messages; the cover page's two exits; the nickname
 * form's length limits; and the gift-code popup's five-second throttle and cancel. Each test
 * builds its scene through Host.Build and then alternates Tap, Key or Host.Type with
 * Host.RunFrames, because a page redraws only during a frame. Shows runs one frame before it reads
 * GUI.drawn, so any check made with it sees the state left by the last input.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The IMGUI pages: a tap is a MouseDown and a MouseUp event at a point, as OnGUI sees them.</summary>
public class AccountTests : GameTest
{
	/// <summary>
	/// A press and a release at the same point make one click for an IMGUI button; page.state is
	/// asserted right after a tap, so the page handles the click during these two events.
	/// </summary>
	static void Tap(float x, float y)
	{
		Host.GuiEvent(EventType.MouseDown, new Vector2(x, y));
		Host.GuiEvent(EventType.MouseUp, new Vector2(x, y));
	}

	/// <summary>
	/// The position is not used for a key press, so the origin is passed.
	/// </summary>
	static void Key(KeyCode key) { Host.GuiEvent(EventType.KeyDown, Vector2.zero, key); }

	/// <summary>
	/// Matches a whole drawn string exactly; partial matches read GUI.drawn directly, as the
	/// countdown check does with StartsWith.
	/// </summary>
	static bool Shows(string text) { Host.RunFrames(1); return GUI.drawn.Contains(text); }

	// buttons of the login page (2048 x 1137 design scaled to the 1280 x 720 screen), as its Start lays them out
	const float Left = 490, Right = 790, Middle = 640;

	/// <summary>
	/// Builds a ClientLoader scene holding only the login page, with an EditorManager that starts
	/// disabled so a test can see the page enable it on completion. A non-null state is set before
	/// the first frame, so the page opens on that screen; the frame run afterwards lays out the
	/// buttons that Left, Right and Middle aim at.
	/// </summary>
	static PageLogin LoginPage(string state = null)
	{
		MapTests.Player();
		UserData.nickname = "Tester";
		PageLogin page = null;
		Host.LoadLevel("ClientLoader");
		Host.Build(() =>
		{
			var g = Tree("Login:Camera,EditorManager");
			g.GetComponent<EditorManager>().enabled = false;
			page = Add<PageLogin>(g);
			if (state != null) page.state = state;
		});
		Host.RunFrames(1);
		return page;
	}

	[Fact]
	public void LoginGreetsThePlayerAndPlayStartsTheGame()
	{
		var page = LoginPage();
		Assert.True(Shows("Greetings,"));
		Assert.Contains("Tester", GUI.drawn);
		Assert.Contains(GUI.drawn, t => t.StartsWith("Starting game in 14"));

		Tap(Left, 530); // Logout: connecting again, then greeted again
		Assert.Equal(PageLogin.USER_LOGGED_OUT, page.state);
		Host.RunFrames(1);
		Assert.True(Shows("Connecting..."));
		Assert.True(Shows("Greetings,"));
		Tap(Right, 530); // Play
		Host.RunFrames(2);
		Assert.True(page.isComplete);
		Assert.False(page.enabled);
		Assert.True(page.GetComponent<EditorManager>().enabled);
	}

	[Fact]
	public void LoginStartsByItselfAfterFifteenSeconds()
	{
		var page = LoginPage();
		// 14 * 30 = 420 frames, fourteen seconds at thirty a frame-second, falls short of the
		// autostart; the next 60 frames must reach it.
		Host.RunFrames(14 * 30);
		Assert.False(page.isComplete);
		Assert.True(Host.RunUntil(() => page.isComplete, 2 * 30));
	}

	[Fact]
	public void LoginFormShowsWhyItFailedAndOffersResetAndRetry()
	{
		var page = LoginPage(PageLogin.USER_LOGIN_INPUT);
		Assert.True(Shows("Enter your name"));
		Host.Type("TextFieldForUserNickname", "Al");
		Host.Type("TextFieldForUserPass", "secret");
		Host.RunFrames(1);
		Tap(Left, 530); // Login
		Assert.Equal(PageLogin.USER_LOGIN_FAILED, page.state);
		Assert.True(Shows("Name should be more than 3 chars length"));

		Tap(Middle, 553); // Reset Password
		Assert.True(Shows("Enter your email"));
		Host.Type("TextFieldForUserMail", "not-an-address");
		Host.RunFrames(1);
		Tap(Left, 530); // Send
		Assert.True(Shows("Reset password failed"));
		Tap(Middle, 553); // OK: back to the form
		Assert.True(Shows("Enter your name"));

		Host.Type("TextFieldForUserNickname", "Arthur");
		Host.RunFrames(31 * 4);
		Tap(Left, 530);
		Assert.Equal(PageLogin.USER_LOGGING_IN, page.state);
		Host.RunFrames(1);
		Assert.True(Shows("Greetings,"));
	}

	[Fact]
	public void RegistrationChecksTheMailAddress()
	{
		var page = LoginPage(PageLogin.USER_REGISTER_INPUT);
		Host.RunFrames(100);
		Host.Type("TextFieldForUserNickname", "Arthur");
		Host.Type("TextFieldForUserPass", "secret");
		Host.Type("TextFieldForUserMail", "arthur@");
		Host.RunFrames(1);
		// The second Send tap below lands at 263, 360 above this one at 623, because the mail
		// field's focus raises the form.
		Tap(Left, 144 + 432 + 47);
		Assert.Equal(PageLogin.USER_REGISTER_FAIL, page.state);
		Assert.True(Shows("Registration failed"));
		Tap(Middle, 553); // OK: back to the form
		Host.Type("TextFieldForUserMail", "arthur@example.com");
		Host.RunFrames(1);
		Tap(Left, -216 + 432 + 47); // the mail field has the focus: the form is raised above the keyboard
		Assert.Equal(PageLogin.USER_REGISTERING, page.state);
		Host.RunFrames(1);
		Assert.True(Shows("Greetings,"));
	}

	[Fact]
	public void CoverShowsTheNicknameAndLeavesForTheMapOrTheLogin()
	{
		MapTests.Player();
		UserData.nickname = "Tester";
		foreach (var target in new[] { "MapPlay", "ClientLoader" })
		{
			Host.LoadLevel("Cover");
			Host.Build(() => { BootScenes.Curtain(); Tree("Cover:PageCover"); });
			Assert.True(Shows("Greetings,"));
			Assert.Contains("Tester", GUI.drawn);
			// Right (790) leaves for MapPlay and Left (490) for ClientLoader, the same columns as
			// the login page.
			Tap(target == "MapPlay" ? 790 : 490, 144 + 338 + 47);
			Assert.True(Host.RunUntil(() => Application.loadedLevelName == target, 60));
		}
	}

	[Fact]
	public void NicknameMustBeThreeToTwentyCharacters()
	{
		MapTests.Player();
		GameObject page = null;
		Host.Build(() =>
		{
			page = Tree("Nickname:Camera,EditorManager,PageNickname");
			page.GetComponent<EditorManager>().enabled = false;
		});
		Assert.True(Shows("Enter your name"));
		Host.Type("TextFieldForUserNickname", "Al");
		Host.RunFrames(1);
		Key(KeyCode.Return);
		Assert.True(Shows("*Name should be more than 3 chars length"));
		Host.Type("TextFieldForUserNickname", new string('x', 21));
		Host.RunFrames(1);
		Key(KeyCode.Return);
		Assert.True(Shows("*New name is too long"));

		Host.RunFrames(6 * 30);
		Host.Type("TextFieldForUserNickname", "Commander");
		Host.RunFrames(1);
		Key(KeyCode.Return);
		Assert.Equal("Commander", UserData.nickname);
		Host.RunFrames(3);
		Assert.False(page.GetComponent<PageNickname>().enabled);
		Assert.True(page.GetComponent<EditorManager>().enabled);
	}

	[Fact]
	public void RedeemCodeIsSentAtMostEveryFiveSecondsAndCancelCloses()
	{
		MapTests.Player();
		GameObject button = null, gift = null;
		Host.Build(() =>
		{
			gift = Tree("GiftSuccess");
			button = Tree("ButtonRedeem:BoxCollider2D");
			button.AddComponent<PageRedeem>().giftSuccessPopup = gift;
		});
		Host.RunFrames(1);
		Assert.False(gift.activeSelf);
		Host.Click(button);
		Assert.True(Shows("Enter giftcode"));
		Host.Type("TextFieldForCode", "GIFT-2026");
		Tap(536, 543); // OK within the first five seconds: not sent
		Host.RunFrames(3);
		Assert.False(gift.activeSelf);

		// After 5 * 30 more frames, the second OK falls outside the five-second wait, so the code
		// is sent and the gift popup shows.
		Host.RunFrames(5 * 30);
		Tap(536, 543);
		Host.RunFrames(3);
		Assert.True(gift.activeSelf);
		Assert.False(Shows("Enter giftcode"));

		Host.Click(button);
		Assert.True(Shows("Enter giftcode"));
		Tap(744, 543); // Cancel
		Assert.False(Shows("Enter giftcode"));
	}
}
