/*
 * Drives the character select and creation menus. SetCharacterSelectionScreenInfo copies a server
 * packet into five parallel lists, fills four fixed slots from them and switches to the selection
 * view. Clicking a slot records an absolute list index, and BoardButton either asks the server for
 * that character or opens the creation view when the slot is empty. ConfirmCharacterCreation
 * checks the typed name for length, allowed characters and a blocked-name list before asking the
 * server to create the character with the chosen affinity.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text.RegularExpressions;

public class CharacterSelectionScript : MonoBehaviour
{
    public UiHandlerScript uiHandlerScript;
    
    /// <summary>
    /// Parallel lists: the same index in each one describes the same character, so they must be
    /// cleared and filled together.
    /// </summary>
    public List<string> CharacterNames = new List<string>();
    public List<int> CharacterAffinity = new List<int>();
    public List<int> CharacterShipImages = new List<int>();
    public List<long> CharacterCurrency = new List<long>();
    public List<string> CharacterSystemName = new List<string>();

    public Sprite EmptySlotSprite;
    
    [SerializeField]
    TextMeshProUGUI Character1Name;
    [SerializeField]
    TextMeshProUGUI Character2Name;
    [SerializeField]
    TextMeshProUGUI Character3Name;
    [SerializeField]
    TextMeshProUGUI Character4Name;

    [SerializeField]
    Image Character1Image;
    [SerializeField]
    Image Character2Image;
    [SerializeField]
    Image Character3Image;
    [SerializeField]
    Image Character4Image;

    [SerializeField]
    TextMeshProUGUI Character1Desc;
    [SerializeField]
    TextMeshProUGUI Character2Desc;
    [SerializeField]
    TextMeshProUGUI Character3Desc;
    [SerializeField]
    TextMeshProUGUI Character4Desc;

    /// <summary>
    /// Index of the character shown in the first slot; the four slots show SelectionIndex through
    /// SelectionIndex+3.
    /// </summary>
    private int SelectionIndex = 0;
    /// <summary>
    /// Absolute index into the character lists, so it can point past the last character when an
    /// empty slot is picked.
    /// </summary>
    private int SelectedCharacter = 0;
    private int characterAffinitySelection = 0;

    /// <summary>
    /// Lower-case names rejected on creation; the whole lower-cased name is compared, not
    /// substrings.
    /// </summary>
    private List<string> invalidNames = new List<string>();

    public GameObject CharacterSelection;
    public GameObject CharacterCreation;


    [Header("Character Create Menu")]
    public TMP_InputField NewCharacterName;
    public TextMeshProUGUI TextPanel;

    public void LogoutButton() 
    {
    }

    /// <summary>
    /// Clears before adding so a repeated packet replaces rather than appends; RefreshSlots reads
    /// every list at the same index, so the packet arrays need matching lengths.
    /// </summary>
    public void SetCharacterSelectionScreenInfo(GlobalData.LoginCharactersPacket characterInfo)
    {
        gameObject.SetActive(true);
        
        CharacterNames.Clear();
        CharacterAffinity.Clear();
        CharacterShipImages.Clear();
        CharacterCurrency.Clear();
        CharacterSystemName.Clear();
        
        CharacterNames.AddRange(characterInfo.names);
        CharacterAffinity.AddRange(characterInfo.affinity);
        CharacterShipImages.AddRange(characterInfo.shipImage);
        CharacterCurrency.AddRange(characterInfo.currency);
        CharacterSystemName.AddRange(characterInfo.systemName);
        
        RefreshSlots();
        // Ends on the selection view with the creation panel hidden.
        CharacterCreationWindow();
    }

    /// <summary>
    /// Slot k (0 to 3) is filled only when more than k characters remain after SelectionIndex: with
    /// 2 characters and SelectionIndex 0, slots 1 and 2 show characters and slots 3 and 4 show
    /// Empty slot.
    /// </summary>
    public void RefreshSlots()
    {
        int namesCount = CharacterNames.Count;
        long currency;
        Sprite sprite;
        if (namesCount - SelectionIndex > 0)
        {
            Character1Name.text = CharacterNames[SelectionIndex];
            // The stored ship image value is an index into the ship sprite array reached through
            // the connection manager.
            sprite = uiHandlerScript.connMan.check.systemGenerator.dynamicObjectGenerator.shipSprites[CharacterShipImages[SelectionIndex]];
            Character1Image.sprite = sprite;
            currency = CharacterCurrency[SelectionIndex];
            Character1Desc.text = String.Format("Currency: {0}",currency)+
                                  String.Format("\nAffiliation: {0}",CharacterAffinity[SelectionIndex])+
                                  "\nCurrent System: "+CharacterSystemName[SelectionIndex];
        }
        else
        {
            Character1Name.text = "Empty slot";
            Character1Image.sprite = EmptySlotSprite;
            Character1Desc.text = "";
        }

        if ((namesCount - SelectionIndex) > 1)
        {
            Character2Name.text = CharacterNames[SelectionIndex+1];
            sprite = uiHandlerScript.connMan.check.systemGenerator.dynamicObjectGenerator.shipSprites[CharacterShipImages[SelectionIndex+1]];
            Character2Image.sprite = sprite;
            currency = CharacterCurrency[SelectionIndex+1];
            Character2Desc.text = String.Format("Currency: {0}",currency)+
                                  String.Format("\nAffiliation: {0}",CharacterAffinity[SelectionIndex+1])+
                                  "\nCurrent System: "+CharacterSystemName[SelectionIndex+1];
        }
        else
        {
            Character2Name.text = "Empty slot";
            Character2Image.sprite = EmptySlotSprite;
            Character2Desc.text = "";
        }
            

        if ((namesCount - SelectionIndex) > 2)
        {
            Character3Name.text = CharacterNames[SelectionIndex+2];
            sprite = uiHandlerScript.connMan.check.systemGenerator.dynamicObjectGenerator.shipSprites[CharacterShipImages[SelectionIndex+2]];
            Character3Image.sprite = sprite;
            currency = CharacterCurrency[SelectionIndex+2];
            Character3Desc.text = String.Format("Currency: {0}",currency)+
                                  String.Format("\nAffiliation: {0}",CharacterAffinity[SelectionIndex+2])+
                                  "\nCurrent System: "+CharacterSystemName[SelectionIndex+2];
        }
        else
        {
            Character3Name.text = "Empty slot";
            Character3Image.sprite = EmptySlotSprite;
            Character3Desc.text = "";
        }
            

        if ((namesCount - SelectionIndex) > 3)
        {
            Character4Name.text = CharacterNames[SelectionIndex+3];
            sprite = uiHandlerScript.connMan.check.systemGenerator.dynamicObjectGenerator.shipSprites[CharacterShipImages[SelectionIndex+3]];
            Character4Image.sprite = sprite;
            currency = CharacterCurrency[SelectionIndex+3];
            Character4Desc.text = String.Format("Currency: {0}",currency)+
                                  String.Format("\nAffiliation: {0}",CharacterAffinity[SelectionIndex+3])+
                                  "\nCurrent System: "+CharacterSystemName[SelectionIndex+3];
        }
        else
        {
            Character4Name.text = "Empty slot";
            Character4Image.sprite = EmptySlotSprite;
            Character4Desc.text = "";
        }
    }

    public void SelectSlot(int index)
    {
        // Slot index is relative to SelectionIndex, so slot 2 with SelectionIndex 4 selects
        // character 6.
        SelectedCharacter = index+SelectionIndex;
    }

    public void BoardButton()
    {   
        // An index at or past the count is an empty slot, which opens creation instead of
        // requesting a character.
        if(CharacterNames.Count>SelectedCharacter)
        {
            uiHandlerScript.connMan.check.RequestCharacterFromServer(SelectedCharacter);
            gameObject.SetActive(false);
        }
        else
        {
            NewCharacterWindow();
        }
            
        
    }

    public void NewCharacterWindow()
    {
        CharacterCreation.SetActive(true);
        CharacterSelection.SetActive(false);
    }

    /// <summary>
    /// Shows the selection panel and hides the creation panel; NewCharacterWindow does the reverse.
    /// </summary>
    public void CharacterCreationWindow()
    {
        CharacterCreation.SetActive(false);
        CharacterSelection.SetActive(true);
    }

    public void SelectAffinity(int index)
    {
        // Kept until ConfirmCharacterCreation passes it to the server request.
        characterAffinitySelection = index;
    }
    
    public void ConfirmCharacterCreation()
    {
        //length check
        if (NewCharacterName.text.Length < 3 || NewCharacterName.text.Length > 16)
        {
            TextPanel.text = "Needs to be between 3 and 16 characters.";
        }
        else
        {
            List<char> invalidChars = IsValidUsername(NewCharacterName.text);
            //valid char check
            if (invalidChars.Count > 0)
            {
                Debug.Log(invalidChars.Count);
                // Example: "A#b#@" yields "Invalid Characters: #@"; a single bad character drops
                // the plural s.
                TextPanel.text = "Invalid Character" + ((invalidChars.Count == 1) ? "": "s") + ": " + String.Join("", invalidChars);
                return;
            }
            
            //profanity check
            if (invalidNames.Contains(NewCharacterName.text.ToLower()))
            {
                TextPanel.text = "Filtered word detected.";
            }
            else
            {
                // Only a name that passes all three checks reaches the server request.
                uiHandlerScript.connMan.check.RequestNewCharacter(NewCharacterName.text,characterAffinitySelection);
                uiHandlerScript.CharacterCreation.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Returns each disallowed character once, in order of first appearance; an empty list means
    /// the name passes.
    /// </summary>
    public List<char> IsValidUsername(string username)
    {
        List<char> invalidChars = new List<char>();
        // Negated class: matches any character that is not a letter A-Z or a-z, a digit,
        // apostrophe, comma, hyphen, period or whitespace.
        Regex validChars = new Regex(@"[^A-Za-z0-9',\-\.\s]");
        List<Match> invalids = validChars.Matches(username).Cast<Match>().ToList();
        foreach (Match invalid in invalids)
        {
            if(!invalidChars.Contains(invalid.Value[0]))
                invalidChars.Add(invalid.Value[0]);
        }
        return invalidChars;
    }
}
