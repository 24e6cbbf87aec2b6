/*
 * Tests for the save files and the catalogue. Each test starts from TestWorld.Fresh, whose
 * returned folder is where AccountManager writes "<user id>.db". The account test writes an
 * account with many fields set, then checks that a new load reads every field back. The corruption
 * test checks that a file that cannot be read gives a fresh default account, not an error. The
 * catalogue test saves one through Catalogue.save and reads it back both directly and through
 * Game's find_good.
 */
using System.IO;
using Catalogue;
using Stockage;
using UnityEngine;
using Xunit;

public class AccountTests
{
	[Fact]
	public void SavedAccountLoadsBackEqual()
	{
		string folder = TestWorld.Fresh();
		// Loading an id that has no file yet gives a new account for that id; it is then filled in
		// and saved.
		Account a = AccountManager.Load("42");
		int fired = 0;
		a.CoinsChanged += c => fired++; // a handler must not go into the file
		a.Coins = 1500;
		a.m_leftside = false;
		a.set_marker("idAmmo05");
		a.set_counter("liveup", 7);
		a.set_key("ammo_h", "idAmmo04");
		a.m_grade = new Grades.GradeSaveData { m_stars = 12, m_missions = new[] { MissionCode.MIF01 }, m_states = new[] { 30 }, m_pool = new[] { MissionCode.MIF02 } };
		a.m_achievements.m_counts["kills"] = 150;
		a.m_achievements.m_unlocked.Add("100 kills");
		Assert.True(AccountManager.Save(a));
		// the file is encrypted: a marker's name is not in it as plain text
		Assert.DoesNotContain("idAmmo05", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(folder + "/42.db")));

		Account b = AccountManager.Load("42");
		// NotSame proves b was rebuilt from the file, not handed back from a cache of a's
		// instance.
		Assert.NotSame(a, b);
		Assert.Equal("42", b.m_user_id);
		Assert.Equal(1500u, b.Coins);
		Assert.False(b.m_leftside);
		Assert.Equal(a.m_attribs, b.m_attribs);
		Assert.True(b.test_marker("idAmmo05"));
		Assert.Equal(7, b.get_counter("liveup"));
		Assert.Equal("idAmmo04", b.get_key("ammo_h"));
		Assert.Equal(12, b.m_grade.m_stars);
		Assert.Equal(new[] { MissionCode.MIF01 }, b.m_grade.m_missions);
		Assert.Equal(new[] { 30 }, b.m_grade.m_states);
		Assert.Equal(new[] { MissionCode.MIF02 }, b.m_grade.m_pool);
		Assert.Equal(150, b.m_achievements.m_counts["kills"]);
		Assert.Equal(new[] { "100 kills" }, b.m_achievements.m_unlocked);
	}

	[Fact]
	public void FileThatFailsToDecryptOrParseGivesFreshAccount()
	{
		string file = TestWorld.Fresh() + "/7.db";
		byte[] key1, key2;
		// Crypto.GetKeys takes the file path, so the keys are the ones this very file would be
		// encrypted with.
		Crypto.GetKeys(file, out key1, out key2);
		// Two kinds of bad content: sixteen bytes that did not come from Crypto.Encrypt, and three
		// bytes encrypted with the right keys that decrypt but cannot parse as an account.
		byte[][] bad = { new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, Crypto.Encrypt(new byte[] { 1, 2, 3 }, key1, key2) };
		foreach (byte[] content in bad)
		{
			File.WriteAllBytes(file, content);
			Account a = AccountManager.Load("7");
			Assert.Equal("7", a.m_user_id);
			Assert.Equal(0u, a.Coins);
			// The defaults checked: zero coins, a liveup counter of 3, and an achievements object
			// that is not null.
			Assert.Equal(3, a.get_counter("liveup"));
			Assert.NotNull(a.m_achievements);
		}
	}

	[Fact]
	public void SavedCatalogueIsLoadedByGameAndSearchedByCode()
	{
		TestWorld.Fresh();
		new Catalogue.Catalogue
		{
			version = "7",
			goods = new[]
			{
				new Good { productcode = "idAmmo05", name = "Rockets", price = 300, category = Category.Equipment },
				new Good { productcode = "idCusto02", name = "Desert", price = 50, markerName = "custo=2", requiredProducts = new[] { "idCusto00" } },
			}
		}.save();
		Assert.Equal("7", Catalogue.Catalogue.load().version);

		Game game = new GameObject("Game").AddComponent<Game>(); // offline: Awake loads the file
		Good g = game.find_good("idCusto02");
		Assert.Equal("Desert", g.name);
		Assert.Equal(50, g.price);
		// Value 2 is expected from the markerName "custo=2", the number after the equals sign.
		Assert.Equal(2, g.Value);
		Assert.Equal(new[] { "idCusto00" }, g.requiredProducts);
		Assert.Equal(Category.Equipment, game.find_good("idAmmo05").category);
		// A product code that is not in the catalogue gives null.
		Assert.Null(game.find_good("idUnknown"));
	}
}
