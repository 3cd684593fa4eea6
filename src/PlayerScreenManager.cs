/*
 * Drives a character selection screen built on a horizontal snap scroll. One panel per character
 * is instantiated into the scroll, and each scroll step updates the name, colours, select or buy
 * buttons and item buttons for the page in view. OnEnable builds the content and subscribes to
 * scroll and store events; OnDisable removes all scroll listeners and the store handler. The items
 * list holds the item chosen on each page, but the choice is saved through PlayerInfoController
 * only for the current character. Purchases go through StoreController, and the completion
 * callback unlocks the page in view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using VoxelBusters.NativePlugins;

public class PlayerScreenManager : MonoBehaviour
{
    public HorizontalScrollSnap scrollViewManager;
    public Image backgroundScroll;
    public GameObject selectButtonPanel;
    public GameObject lockButtonPanel;

    public Text nameLabel;
    public Text valueCoinsText;
    public Text playerCoinsText;
    public Text unlockedCharacterText;

    public GameObject canvasGO;
    public GameObject playerUIPanel;
    /// <summary>
    /// Panel of the page the scroll last settled on. InitialSetup, scroll end and a completed
    /// purchase set it, and ChangeItem applies items to it.
    /// </summary>
    GameObject currentPlayerUIPanel;
    public ItemButtonManager[] itemButtons;
    /// <summary>
    /// Item chosen for each character page, indexed like characters. Only the current character
    /// starts with its saved item; every other character starts with 0.
    /// </summary>
    List<int> items = new List<int>();

    public AudioSource scrollAudioSource;
    public LoadingIndicatorPanel loadingPanel;

    // Current data
    List<PlayerData.CharacterInfo> characters;

    /// <summary>
    /// The page reported last by the page-changed event. It starts at -1, so the first report
    /// always passes.
    /// </summary>
    int lastIndex = -1;
    
    /// <summary>
    /// Kept so that a new colour animation stops the previous one, and only one runs at a time.
    /// </summary>
    Coroutine changeColorCoroutine;

    /// <summary>
    /// Order matters here. Items must be filled before FillScrollView reads items[i], and the
    /// scroll children must exist before ChildObjects is indexed on the last line.
    /// </summary>
    void InitialSetup(){
        int currentCharacter = PlayerInfoController.Controller.GetCurrentCharacter();
        characters = PlayerInfoController.Controller.GetCharacters();
        FillItems(characters.Count, currentCharacter, PlayerInfoController.Controller.GetCurrentItem());
        FillScrollView(characters, currentCharacter);

        ManageUnlockedCharactersText();
        ManageNameAndColors(currentCharacter);
        ManageCharacterButtons(currentCharacter);
        ManageItemButtons(currentCharacter);

        currentPlayerUIPanel = scrollViewManager.ChildObjects[currentCharacter];
    }

    void OnEnable(){
        InitialSetup();

        // Set after InitialSetup has added the children, so the scroll opens on the saved current
        // character.
        scrollViewManager.StartingScreen = PlayerInfoController.Controller.GetCurrentCharacter();
        scrollViewManager.OnSelectionChangeStartEvent.AddListener(Handle_OnUserDidBeginScroll);
        scrollViewManager.OnSelectionPageChangedEvent.AddListener(Handle_OnUserDidScroll);
        scrollViewManager.OnSelectionChangeEndEvent.AddListener(Handle_OnUserDidEndScroll);

        StoreController.Controller.OnDidCompleteTransaction += OnDidCompleteTransaction;
    }

    void OnDisable(){
        // RemoveAllListeners also drops any listener another component added to these events.
        scrollViewManager.OnSelectionChangeStartEvent.RemoveAllListeners();
        scrollViewManager.OnSelectionPageChangedEvent.RemoveAllListeners();
        scrollViewManager.OnSelectionChangeEndEvent.RemoveAllListeners();
        StoreController.Controller.OnDidCompleteTransaction -= OnDidCompleteTransaction;
    }

    void ManageUnlockedCharactersText(){
        unlockedCharacterText.text = PlayerInfoController.Controller.GetTotalUnlockedCharacters().ToString() + " / " + PlayerInfoController.Controller.GetTotalCharacters().ToString();
    }

    void FillItems(int totalCharacters, int currentCharacter, int currentItem){
        for (int i=0; i < totalCharacters; i++){
            // Example: 3 characters, with current character 1 holding item 2, gives [0, 2, 0].
            items.Add(i == currentCharacter ? currentItem : 0);
        }
    }

    void FillScrollView(List<PlayerData.CharacterInfo> characters, int currentCharacter)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            // Each panel shows a lock when its character is not unlocked, and it is set up with
            // the item stored for that index.
            GameObject child = Instantiate(playerUIPanel);
            PlayerUIManager playerUIManager = child.GetComponent<PlayerUIManager>();
            playerUIManager.ShowLock(!characters[i].unlocked);
            playerUIManager.SetupCharacter(i, items[i]);
            scrollViewManager.AddChild(child);
        }

        // Only the current character's panel starts highlighted.
        scrollViewManager.ChildObjects[currentCharacter].GetComponent<PlayerUIManager>().ShowHighlight();
        ManageItemButtons(currentCharacter);
    }

    public void Handle_OnUserDidBeginScroll()
    {
        // Returns the settled panel to its default look when a scroll begins. ShowDefault ignores
        // a panel that is already in its default state.
        if(currentPlayerUIPanel != null){
            currentPlayerUIPanel.GetComponent<PlayerUIManager>().ShowDefault();
        }
    }

    public void Handle_OnUserDidScroll(int index)
    {
        // Page-changed events repeat while dragging. This check plays the sound and refreshes the
        // UI once for each new page.
        if(lastIndex == index){
            return;
        }
        lastIndex = index;
        scrollAudioSource.Play();
        ManageNameAndColors(index);
        ManageCharacterButtons(index);
        ManageItemButtons(index);
    }

    public void Handle_OnUserDidEndScroll(int index)
    {
        // The panel on which the scroll ends becomes the one that item changes and purchases apply
        // to.
        currentPlayerUIPanel = scrollViewManager.ChildObjects[index];
        currentPlayerUIPanel.GetComponent<PlayerUIManager>().ShowHighlight();
    }

    public void AnimImageToColor(Color color, Image image)
    {
        if (changeColorCoroutine != null)
        {
            StopCoroutine(changeColorCoroutine);
        }
        changeColorCoroutine = StartCoroutine(ChangeColor(color, image));
    }

    IEnumerator ChangeColor(Color color, Image image)
    {
        // lerpTime grows by 5 per second, so the change takes about 0.2 s. The animation runs from
        // the colour the image had when it started, and alpha is forced to 1. Color.Lerp clamps t,
        // so the last frame lands on the target.
        float lerpTime = 0f;
        float speed = 5f;
        Color currentColor = image.color;

        while (lerpTime < 1f)
        {
            lerpTime += Time.deltaTime * speed;
            Color newColor = Color.Lerp(currentColor, color, lerpTime);
            image.color = new Vector4(newColor.r, newColor.g, newColor.b, 1f);
            yield return null;
        }
    }

    public void SelectBackButton()
    {
        // Restores the background colour of the saved current character, not the page in view,
        // then unloads this scene with no delay.
        SceneController.Controller.SetupBackground(CurrentCharacterBaseColor(PlayerInfoController.Controller.GetCurrentCharacter()));
        SceneController.Controller.UnloadScene(gameObject.scene, 0f);
    }

    public void SelectPlayerButton()
    {
        // Saves the page in view together with the item chosen on it, then leaves the screen the
        // same way the back button does.
        int index = scrollViewManager.CurrentPage;
        PlayerInfoController.Controller.SelectCharacter(index, items[index]);
        SelectBackButton();
    }

    public void SelectBuyPlayerButton()
    {
        loadingPanel.Show();
        int index = scrollViewManager.CurrentPage;
        // Products are indexed one below the page, so page 1 buys Products[0].
        BillingProduct product = NPSettings.Billing.Products[index - 1];
        StoreController.Controller.BuyItem(product);
    }

    void OnDidCompleteTransaction(bool completed){
        // Reads the page in view when the callback arrives.
        int index = scrollViewManager.CurrentPage;
        loadingPanel.Hide();

        // On success the character is unlocked both in saved data and in the local list. Its panel
        // drops the lock, and the select button shows in its unselected style. A failed
        // transaction only hides the loading panel.
        if(completed){
            PlayerInfoController.Controller.UnlockCharacter(index);
            characters[index].unlocked = true;
            currentPlayerUIPanel = scrollViewManager.ChildObjects[index];
            currentPlayerUIPanel.GetComponent<PlayerUIManager>().ShowLock(false);
            ShowSelectPlayerButton();
            HideSelectedPlayerStyle();
        }
    }

    string CurrentCharacterName(int index)
    {
        return PlayerInfoController.Controller.GetCharacterName(index);
    }

    string CurrentCharacterValue(int index)
    {
        return PlayerInfoController.Controller.GetCharacterFormatPrice(index);
    }

    Color CurrentCharacterBaseColor(int index)
    {
        return PlayerInfoController.Controller.GetCharacterBaseColor(index);
    }

    Color CurrentCharacterSecondColor(int index){
        return  PlayerInfoController.Controller.GetCharacterSecondColor(index);
    }

    Color CurrentCharacterTextColor(int index)
    {
        return PlayerInfoController.Controller.GetCharacterTextColor(index);
    }

    void ManageNameAndColors(int index)
    {
        SceneController.Controller.SetupBackground(CurrentCharacterBaseColor(index));
        AnimImageToColor(CurrentCharacterTextColor(index), backgroundScroll);

        Color secondColor = CurrentCharacterSecondColor(index);
        nameLabel.text = CurrentCharacterName(index);
        nameLabel.gameObject.GetComponent<CustomOutline>().effectColor = secondColor;
        unlockedCharacterText.gameObject.GetComponent<CustomOutline>().effectColor = secondColor;
    }

    void ManageCharacterButtons(int index){
        // Three cases. The saved current character gets the selected style. Another unlocked
        // character gets the select button. A locked one gets the buy button with the store's
        // localized price, or "Buy" when the store has no products or no product for that index.
        if(PlayerInfoController.Controller.GetCurrentCharacter() == index){
            ShowSelectedPlayerStyle();
            ShowSelectPlayerButton();
        }else if (characters[index].unlocked){
            HideSelectedPlayerStyle();
            ShowSelectPlayerButton();
        }else{
            ShowLockPlayerButton();
            BillingProduct billingProduct = StoreController.Controller.HasProducts() ? StoreController.Controller.GetProductBuddy(index) : null;
            if(billingProduct != null){
                lockButtonPanel.GetComponent<LockPlayerButtonManager>().SetupPriceButton(billingProduct.LocalizedPrice);
            }else{
                lockButtonPanel.GetComponent<LockPlayerButtonManager>().SetupPriceButton("Buy");
            }
        }
    }

    void ManageItemButtons(int index){
        Color baseColor = PlayerInfoController.Controller.GetCharacterBaseColor(index);
        Color textColor = PlayerInfoController.Controller.GetCharacterTextColor(index);
        int currentItem = items[index];
        int currentScore = PlayerInfoController.Controller.GetLevelScore(index);
        int currentLevel = GameController.Controller.LevelForLevelScore(currentScore);
        for (int i = 0; i < itemButtons.Length; i++){
            ItemButtonManager itemButtonManager = itemButtons[i];
            // Buttons up to and including the character's level are unlocked, so level 2 unlocks
            // buttons 0, 1 and 2.
            if(i <= currentLevel){ 
                itemButtonManager.Unlocked();
            }else{
                itemButtonManager.Locked();
            }
            // The chosen item is drawn in the character's text colour, and the others in its base
            // colour.
            itemButtonManager.Setup(i == currentItem ? textColor : baseColor);
        }
    }

    /// <summary>
    /// Recolours the buttons for a new selection and leaves their lock state unchanged.
    /// </summary>
    void ManageItemButtonsColor(int selectedItem, int index){
        Color baseColor = PlayerInfoController.Controller.GetCharacterBaseColor(index);
        Color textColor = PlayerInfoController.Controller.GetCharacterTextColor(index);
        for (int i = 0; i < itemButtons.Length; i++){
            ItemButtonManager itemButtonManager = itemButtons[i];
            itemButtonManager.Setup(i == selectedItem ? textColor : baseColor);
        }
    }

    /// <summary>
    /// Parameterless entry points for item buttons 0 to 4, all routed to ChangeItem.
    /// </summary>
    public void SelectItem0Button(){
        ChangeItem(0);
    }
    public void SelectItem1Button(){
        ChangeItem(1);
    }
    public void SelectItem2Button(){
        ChangeItem(2);
    }
    public void SelectItem3Button(){
        ChangeItem(3);
    }
    public void SelectItem4Button(){
        ChangeItem(4);
    }

    void ChangeItem(int item){
        int index = scrollViewManager.CurrentPage;
        // Choosing the item already set does nothing. Otherwise the buttons and the settled panel
        // update. The choice is saved at once only when this page is the current character; on any
        // other page it stays in items until SelectPlayerButton saves it.
        if(items[index] == item){
            return;
        }
        ManageItemButtonsColor(item, index);
        items[index] = item;
        currentPlayerUIPanel.GetComponent<PlayerUIManager>().SetupItem(item);
        if(PlayerInfoController.Controller.GetCurrentCharacter() == index){
            PlayerInfoController.Controller.SelectItem(index, item);
        }
    }

    void ShowSelectPlayerButton()
    {
        // The select and lock panels are shown one at a time, never both.
        selectButtonPanel.SetActive(true);
        lockButtonPanel.SetActive(false);
    }

    void ShowLockPlayerButton()
    {
        lockButtonPanel.SetActive(true);
        selectButtonPanel.SetActive(false);
    }

    void ShowSelectedPlayerStyle(){
        selectButtonPanel.GetComponent<SelectPlayerButtonManager>().ShowSelectedStyle();
    }

    void HideSelectedPlayerStyle(){
        selectButtonPanel.GetComponent<SelectPlayerButtonManager>().ShowSelectStyle();
    }
}
