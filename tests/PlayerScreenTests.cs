/*
 * Tests the character select screen end to end. Open registers Build as the loader for the
 * PlayerScreen scene, asks the scene controller to load that scene over the main screen, and runs
 * 0.3 s; after that the shared screen field holds the built manager. Build wires the manager's
 * snap, labels, select and buy panels, five item buttons and loading panel. It also supplies a
 * card prefab that the screen uses to fill the snap, one card per character. Each test boots a
 * returning player and may unlock characters or set level scores before Open. It then drives the
 * screen through its button methods and page moves, and checks panels, card states, colours and
 * saved values.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>Character select, the "PlayerScreen" loaded over the main screen as the menu loads it.</summary>
public class PlayerScreenTests
{
    /// <summary>
    /// Build sets this field when the scene loads, and every helper below reads it. Each Open call
    /// overwrites it, so the helpers always refer to the most recently opened screen.
    /// </summary>
    static PlayerScreenManager screen;

    /// <summary>Loads the player screen through the scene controller and runs until the snap has started.</summary>
    internal static PlayerScreenManager Open()
    {
        // The builder is registered before LoadScene, so loading "PlayerScreen" runs Build and
        // fills screen.
        Host.Scenes["PlayerScreen"] = Build;
        // The second argument is the main screen that the player screen loads over, so the main
        // screen stays loaded underneath.
        SceneController.Controller.LoadScene(SceneType.Player, SceneManager.GetSceneByName("MainScreen"));
        Host.Run(0.3f);
        return screen;
    }

    static void Build()
    {
        // The manager reads each of these fields, and each one is wired here by hand; a reference
        // left out would stay null.
        screen = World.Add<PlayerScreenManager>("PlayerScreen");
        Transform t = screen.transform;
        screen.scrollViewManager = World.Add<HorizontalScrollSnap>("Snap", t);
        screen.backgroundScroll = World.Image("Background", t);
        screen.nameLabel = World.Text("Name", t);
        screen.unlockedCharacterText = World.Text("Unlocked", t);
        screen.nameLabel.gameObject.AddComponent<CustomOutline>();
        screen.unlockedCharacterText.gameObject.AddComponent<CustomOutline>();
        SelectPlayerButtonManager select = World.Add<SelectPlayerButtonManager>("Select", t);
        select.selectButton = World.Object("SelectButton", select.transform);
        select.selectedImage = World.Object("Selected", select.transform);
        screen.selectButtonPanel = select.gameObject;
        LockPlayerButtonManager buy = World.Add<LockPlayerButtonManager>("Buy", t);
        buy.valueText = World.Text("Price", buy.transform);
        screen.lockButtonPanel = buy.gameObject;
        // Five item buttons: item 0 plus those behind SelectItem1Button to SelectItem4Button.
        // Unlocked and the colour checks index into this array.
        screen.itemButtons = new ItemButtonManager[5];
        for (int i = 0; i < 5; i++)
        {
            ItemButtonManager item = World.Add<ItemButtonManager>("Item" + i, t);
            item.gameObject.AddComponent<Image>();
            item.gameObject.AddComponent<Button>();
            item.lockImage = World.Object("Lock", item.transform);
            screen.itemButtons[i] = item;
        }
        screen.scrollAudioSource = World.Add<AudioSource>("ScrollSound", t);
        LoadingIndicatorPanel loading = World.Add<LoadingIndicatorPanel>("Loading", t);
        loading.bkgImage = loading.gameObject.AddComponent<Image>();
        loading.loadingIndicator = World.Object("Indicator", loading.transform);
        screen.loadingPanel = loading;
        // The screen instantiates this card prefab once per character into the snap, which is why
        // the first test expects 40 children. The blink component shares the portrait's face
        // Image, so blink sprites land on the same image that the face checks read.
        screen.playerUIPanel = Host.Prefab("PlayerUI", go => {
            PlayerUIManager card = go.AddComponent<PlayerUIManager>();
            card.lockGO = World.Object("Lock", go.transform);
            card.playerUI = World.Add<PlayerUI>("Portrait", go.transform);
            card.playerUI.gameObject.AddComponent<Animator>();
            card.playerUI.faceImage = World.Image("Face", card.playerUI.transform);
            card.playerUI.itemImage = World.Image("Item", card.playerUI.transform);
            card.playerUIBlink = card.playerUI.gameObject.AddComponent<PlayerUIBlink>();
            card.playerUIBlink.faceImage = card.playerUI.faceImage;
            card.audioSource = go.AddComponent<AudioSource>();
            // Two named voice clips; the opening test counts a single play on the highlighted
            // card's source.
            card.playerAudios = new[] { new AudioClip { name = "Voice0" }, new AudioClip { name = "Voice1" } };
        });
    }

    /// <summary>
    /// Pages and characters share an index: page 5 holds character 5's card.
    /// </summary>
    internal static PlayerUIManager Card(int page) => screen.scrollViewManager.ChildObjects[page].GetComponent<PlayerUIManager>();
    /// <summary>
    /// A null state means that card's animator was never triggered.
    /// </summary>
    static string CardState(int page) => Card(page).playerUI.GetComponent<Animator>().currentState;
    static Color Base(int i) => PlayerInfoController.Controller.GetCharacterBaseColor(i);
    static Color TextColor(int i) => PlayerInfoController.Controller.GetCharacterTextColor(i);
    /// <summary>
    /// Colour of the first cell of the shared background tables, which the tests compare with a
    /// character's base colour.
    /// </summary>
    static Color Tables() => SceneController.Controller.backgroundTablesManager.cellImages[0].color;
    static bool Loaded() => SceneManager.GetSceneByName("PlayerScreen").isLoaded;
    static int SavedItem() => ObscuredPrefs.GetInt(PlayerData.Keys.Info.currentItem);
    /// <summary>
    /// Indices of item buttons whose Button is interactable. For example, a character at level
    /// score 1500 gives {0, 1, 2}.
    /// </summary>
    static int[] Unlocked() => screen.itemButtons.Select((b, i) => b.GetComponent<Button>().interactable ? i : -1).Where(i => i >= 0).ToArray();

    /// <summary>
    /// Writes the score straight into the character list returned by GetCharacters, before Open
    /// reads it.
    /// </summary>
    static void SetLevelScore(int character, int score) => PlayerInfoController.Controller.GetCharacters()[character].level = score;

    [Fact]
    public void BuyIsRefusedThenUnlockedCharacterIsSelectedWithItsItem()
    {
        World.BootReturning();
        PlayerInfoController.Controller.UnlockCharacter(2);
        SetLevelScore(2, 500);
        Open();
        HorizontalScrollSnap snap = screen.scrollViewManager;

        // One card per character of the 40-character roster. The counter counts characters 0 and 2
        // as unlocked, and the name label shows character 0 because nothing else is selected.
        Assert.Equal(40, snap.ChildObjects.Length);
        Assert.Equal("2 / 40", screen.unlockedCharacterText.text);
        Assert.Equal("Cornelius", screen.nameLabel.text);

        // Character 3 is still locked, so the buy panel replaces the select panel and shows the
        // price.
        snap.GoToScreen(3);
        Assert.True(screen.lockButtonPanel.activeSelf);
        Assert.False(screen.selectButtonPanel.activeSelf);
        Assert.Equal("$0.99", screen.lockButtonPanel.GetComponent<LockPlayerButtonManager>().valueText.text);
        // With no purchase on record, the test expects an Error alert, the loading indicator
        // hidden again, and character 3 still locked in both the card and the data.
        screen.SelectBuyPlayerButton();
        Assert.Equal("Error", NPBinding.UI.alerts.Last().title);
        Assert.False(screen.loadingPanel.loadingIndicator.activeSelf);
        Assert.True(Card(3).lockGO.activeSelf);
        Assert.False(PlayerInfoController.Controller.GetCharacters()[3].unlocked);

        // Character 2 has level score 500, which is level 1, so item 1 can be chosen.
        snap.GoToScreen(2);
        Assert.True(screen.selectButtonPanel.activeSelf);
        screen.SelectItem1Button();
        screen.SelectPlayerButton();
        // The half second lets the screen unload. By then the character and item are stored both
        // in the controller and in ObscuredPrefs, and the tables have taken character 2's base
        // colour.
        Host.Run(0.5f);

        Assert.Equal(2, PlayerInfoController.Controller.GetCurrentCharacter());
        Assert.Equal(1, PlayerInfoController.Controller.GetCurrentItem());
        Assert.Equal(2, ObscuredPrefs.GetInt(PlayerData.Keys.Info.currentCharacter));
        Assert.Equal(1, SavedItem());
        Assert.Equal(Base(2), Tables());
        Assert.False(Loaded());
    }

    [Fact]
    public void OpeningHighlightsTheSavedCharacterWithItsItemsAndColours()
    {
        World.BootReturning();
        PlayerInfoController.Controller.UnlockCharacter(5);
        PlayerInfoController.Controller.SelectCharacter(5, 2);
        SetLevelScore(5, 1500);
        Open();

        // Opening lands on the saved character rather than on page 0.
        Assert.Equal(5, screen.scrollViewManager.CurrentPage);
        Assert.False(Card(5).lockGO.activeSelf);
        Assert.True(Card(6).lockGO.activeSelf);
        Assert.Equal("PlayerUI_ScaleUp", CardState(5));
        Assert.Null(CardState(0));
        // The highlighted card's voice plays exactly once on opening.
        Assert.Equal(1, Card(5).audioSource.playCount);
        // Card 5 shows its blink face at this point while card 0 shows its plain face. Locked card
        // 6 shows item 0, not the saved item 2.
        Assert.Equal("FaceBlink5", Card(5).playerUI.faceImage.sprite.name);
        Assert.Equal("Face0", Card(0).playerUI.faceImage.sprite.name);
        Assert.Equal("Item2", Card(5).playerUI.itemImage.sprite.name);
        Assert.Equal("Item0", Card(6).playerUI.itemImage.sprite.name);
        Assert.Equal(PlayerData.Info.nameCharacters[5], screen.nameLabel.text);
        Assert.Equal(PlayerInfoController.Controller.GetCharacterSecondColor(5), screen.nameLabel.GetComponent<CustomOutline>().effectColor);
        Assert.Equal(TextColor(5), screen.backgroundScroll.color);
        Assert.Equal(Base(5), Tables());
        SelectPlayerButtonManager select = screen.selectButtonPanel.GetComponent<SelectPlayerButtonManager>();
        // The current character gets the Selected mark instead of the Select button.
        Assert.True(select.selectedImage.activeSelf);
        Assert.False(select.selectButton.activeSelf);
        // Level score 1500 is level 2: items 0 to 2 open, the saved item 2 coloured.
        Assert.Equal(new[] { 0, 1, 2 }, Unlocked());
        Assert.True(screen.itemButtons[3].lockImage.activeSelf);
        Assert.Equal(TextColor(5), screen.itemButtons[2].GetComponent<Image>().color);
        Assert.Equal(Base(5), screen.itemButtons[0].GetComponent<Image>().color);

        // Another page: a level-0 unlocked character offers Select and its first item only.
        screen.scrollViewManager.GoToScreen(0);
        // Character 0 has level score 0, so only item 0 is open. That item is character 0's chosen
        // one, so its button takes character 0's text colour.
        Assert.True(select.selectButton.activeSelf);
        Assert.False(select.selectedImage.activeSelf);
        Assert.Equal(new[] { 0 }, Unlocked());
        Assert.Equal(TextColor(0), screen.itemButtons[0].GetComponent<Image>().color);
    }

    [Fact]
    public void ScrollingMovesHighlightPlaysSoundPerPageAndRecolours()
    {
        World.BootReturning();
        Open();
        AudioSource sound = screen.scrollAudioSource;

        // Moving from page 0 to page 3 plays the scroll sound once per page passed, three plays in
        // all. The old card scales down, the new one scales up, and card 1 in between is never
        // animated.
        screen.scrollViewManager.GoToScreen(3);
        Assert.Equal(3, sound.playCount);
        Assert.Equal("PlayerUI_ScaleDown", CardState(0));
        Assert.Equal("PlayerUI_ScaleUp", CardState(3));
        Assert.Null(CardState(1));
        Assert.Equal(PlayerData.Info.nameCharacters[3], screen.nameLabel.text);
        // The background and tables colours are checked only after 0.3 s, whereas the name label
        // is checked right after the move.
        Host.Run(0.3f);
        Assert.Equal(TextColor(3), screen.backgroundScroll.color);
        Assert.Equal(Base(3), Tables());

        // Going to the page already shown plays no sound and leaves the card state unchanged.
        screen.scrollViewManager.GoToScreen(3);
        Assert.Equal(3, sound.playCount);
        Assert.Equal("PlayerUI_ScaleUp", CardState(3));
    }

    [Fact]
    public void ItemIsSavedAtOnceOnlyForTheCurrentCharacterAndBackRestores()
    {
        World.BootReturning();
        // A level score of 6200 is level 5, enough to open items 3 and 4 for both characters.
        SetLevelScore(0, 6200);
        PlayerInfoController.Controller.UnlockCharacter(4);
        SetLevelScore(4, 6200);
        Open();

        // Character 0 is current, so the item is saved at once and the buttons are recoloured: the
        // chosen item in text colour, the others in base colour.
        screen.SelectItem3Button();
        Assert.Equal(3, SavedItem());
        Assert.Equal("Item3", Card(0).playerUI.itemImage.sprite.name);
        Assert.Equal(TextColor(0), screen.itemButtons[3].GetComponent<Image>().color);
        Assert.Equal(Base(0), screen.itemButtons[0].GetComponent<Image>().color);

        // Character 4 is not current: its card shows item 4, but the saved and current item both
        // stay 3.
        screen.scrollViewManager.GoToScreen(4);
        screen.SelectItem4Button();
        Assert.Equal("Item4", Card(4).playerUI.itemImage.sprite.name);
        Assert.Equal(3, SavedItem());
        Assert.Equal(3, PlayerInfoController.Controller.GetCurrentItem());

        // Back unloads the screen without selecting character 4, and the tables return to
        // character 0's base colour.
        screen.SelectBackButton();
        Host.Run(0.5f);
        Assert.False(Loaded());
        Assert.Equal(0, PlayerInfoController.Controller.GetCurrentCharacter());
        Assert.Equal(Base(0), Tables());
    }

    [Fact]
    public void OwnedCharacterIsReportedAsBoughtAndUnlocks()
    {
        World.BootReturning();
        // The store reports character 3's product as already owned.
        NPBinding.Billing.MarkPurchased("com.example.duelito.buddy003");
        Open();

        screen.scrollViewManager.GoToScreen(3);
        // Buying then gives an Already Bought alert instead of Error. The card unlocks at once,
        // the select panel appears, and the unlock is written into the characters JSON kept in
        // ObscuredPrefs.
        screen.SelectBuyPlayerButton();

        Assert.Equal("Already Bought", NPBinding.UI.alerts.Last().title);
        Assert.False(screen.loadingPanel.loadingIndicator.activeSelf);
        Assert.False(Card(3).lockGO.activeSelf);
        Assert.True(screen.selectButtonPanel.activeSelf);
        Assert.True(PlayerInfoController.Controller.GetCharacters()[3].unlocked);
        Assert.True(JsonUtility.FromJson<PlayerData.ListCharacterInfo>(ObscuredPrefs.GetString(PlayerData.Keys.Info.characters)).Items[3].unlocked);
    }
}
