/*
 * Tests for the perk deck. Organizer stores an XP value, builds the perks menu with a description
 * and one slot button that PerkButtonCreator clones per card, and returns the slots ordered by
 * slot number. Level loads a desert scene with item boxes and waits out their drop delay. The
 * tests move cards within the manual deck and check that the order is saved. They check that a
 * manual deck hands out unlocked cards that take effect, and that a random deck hands out only
 * unlocked cards.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J19_PerkDeck : GameTest
{
	TextMesh description;

	/// <summary>The organizer menu: the description and one slot button, cloned per card.</summary>
	TextDeckSlotData[] Organizer(int xp)
	{
		PlayerPrefs.SetInt("nExperience", xp);
		Menu("perks", () => {
			description = new GameObject("PerkDescription").AddComponent<TextMesh>();
			var slot = Button("perkSlot", 0f, T.PerkDeckOrganizer, true, true);
			var data = slot.gameObject.AddComponent<TextDeckSlotData>();
			data.myText = slot.GetComponent<TextMesh>();
			new GameObject("Creator").AddComponent<PerkButtonCreator>().instanssi = slot.gameObject;
		}, 5);
		// FindObjectsOfType returns objects in no set order, so sorting by mySlot makes slots[i]
		// the i-th slot.
		return Object.FindObjectsOfType<TextDeckSlotData>().OrderBy(s => s.mySlot).ToArray();
	}

	[Fact]
	public void Right_and_left_move_a_card_down_and_up_the_manual_deck_and_the_order_is_saved()
	{
		var slots = Organizer(20000);
		// Ten slots are created; at 20000 XP the first four hold cards and the fifth is empty.
		Assert.Equal(10, slots.Length);
		Assert.Equal("1\tEXTRA LIFE", slots[0].myText.text);
		Assert.Equal("4\tFIRST AID", slots[3].myText.text);
		Assert.Equal("5\t--EMPTY SLOT--", slots[4].myText.text);
		Assert.Equal("EXTRA LIFE\nONE MORE TRY AFTER A CRASH", description.text);

		Click(KeyCode.LeftArrow);
		// Left on the first slot leaves the deck unchanged.
		Assert.Equal("1\tEXTRA LIFE", slots[0].myText.text);
		Click(KeyCode.RightArrow);
		Click(KeyCode.RightArrow);
		Assert.Equal("1\tMECHANIC", slots[0].myText.text);
		Assert.Equal("2\tBIG BOOST", slots[1].myText.text);
		Assert.Equal("3\tEXTRA LIFE", slots[2].myText.text);
		// Focus moves with the card being carried, from the first slot to the third.
		Assert.True(slots[2].GetComponent<ButtonScriptCS>().active);
		Assert.False(slots[0].GetComponent<ButtonScriptCS>().active);
		Click(KeyCode.LeftArrow);
		Assert.Equal("2\tEXTRA LIFE", slots[1].myText.text);
		Assert.Equal("EXTRA LIFE\nONE MORE TRY AFTER A CRASH", description.text);

		Host.Reset();
		// The saved order comes back, but at 0 XP the first slot's card shows as an empty slot,
		// and its description says it is locked.
		slots = Organizer(0);
		Assert.Equal("1\t--EMPTY SLOT--", slots[0].myText.text);
		Assert.Equal("2\tEXTRA LIFE", slots[1].myText.text);
		Assert.Equal("LOCKED\nUNLOCKS AT 5000 XP", description.text);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>A level with item boxes; each gives its card once its drop delay has passed.</summary>
	static void Level(int boxes)
	{
		Menu("desert", () => {
			for (int i = 0; i < boxes; i++) Make<ItemBox>();
		}, 5);
		// Waits long enough for the boxes' drop delay to pass.
		Host.StepSeconds(3.5f);
	}

	[Fact]
	public void The_manual_deck_gives_unlocked_cards_in_order_and_a_card_in_play_takes_effect()
	{
		Organizer(10000);
		Click(KeyCode.RightArrow);
		ButtonScriptCS deckType = null;
		Menu("deck", () => deckType = Button("DeckType", 0f, T.DeckSelect, true), 5);
		// The deck starts as RANDOM, and Return switches it to MANUAL.
		Assert.Equal("\u25c4 PERK DECK: RANDOM \u25ba", deckType.myText.text);
		Click(KeyCode.Return);
		Assert.Equal("\u25c4 PERK DECK: MANUAL \u25ba", deckType.myText.text);

		Level(2);
		Assert.True(UpgradeManager.Instance.isItemActive(5));
		Assert.True(UpgradeManager.Instance.isItemActive(1));
		Assert.False(UpgradeManager.Instance.isItemActive(3));
		Assert.Equal(1, GameManager.Instance.getExtraLife());
		// With two boxes, two cards are in play: one extra life and a boost maximum of 2.
		Assert.Equal(2f, GameManager.Instance.getBoostMax());

		Level(3);
		Assert.True(UpgradeManager.Instance.isItemActive(3));
		// A third box in the next level puts another card into play and raises the boost maximum
		// to 3.
		Assert.Equal(3f, GameManager.Instance.getBoostMax());
		Assert.Equal("EXTRA LIFE\nMECHANIC\nBIG BOOST\n", UpgradeManager.Instance.strItemList());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void The_random_deck_gives_only_unlocked_cards_and_nothing_once_they_are_in_play()
	{
		PlayerPrefs.SetInt("nExperience", 0);
		Level(2);
		// false stands for the random deck.
		Assert.False(UpgradeManager.Instance.getDeckType());
		// At 0 XP only EXTRA LIFE is unlocked, so the second box gives nothing.
		Assert.Equal("EXTRA LIFE\n", UpgradeManager.Instance.strItemList());
		Assert.Equal(1, GameManager.Instance.getExtraLife());
		Assert.Empty(Host.Exceptions);
	}
}
