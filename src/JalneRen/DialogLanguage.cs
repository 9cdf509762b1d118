/*
 * Shows a language picker dialog. The constructor builds one button per entry of
 * TextManager.languages, puts them in rows of two and stores each button's language code in its
 * data. Release handlers are attached in HandleAddedToStage and detached in
 * HandleRemovedFromStage. Picking a language other than the current one saves it to Settings,
 * reloads the texts and relabels the header. The corner close button hides the dialog. StartOpen
 * and StartClose also open and close the LanguageUI panel.
 */
using System.Collections.Generic;

namespace JalneRen
{
    public class DialogLanguage : DialogBallBlast
    {
        //Attributes
        public static DialogLanguage instance = null;
        /// <summary>
        /// Width of the widest language button, measured in CreateLanguageButtons. Every button is
        /// stretched to this width so the two columns line up.
        /// </summary>
        private float _maxWidth;
        private FSpacer _buttonSpacer;
        /// <summary>
        /// Holds the language buttons in the same order as TextManager.languages, which is the
        /// order HandleButtonsClick indexes into.
        /// </summary>
        private List<NMButton> _buttons = new List<NMButton>();

        public DialogLanguage() : base("DialogLanguage")
        {
            instance = this;
            GameRoomMgr.Instance.AddFNode(this);
            StartContent();
            //Header
            AddHeader(TextManager.GetInstance().GetText("LANGUAGE"));
            _buttonSpacer = new FSpacer(FSpacerType.Vertical, false);
            _buttonSpacer.spacing = Defines.GUI_SPACING;
            _content.AddChild(_buttonSpacer);
            CreateLanguageButtons();
            // Lays out the rows before EndContent, so the fixed-size dialog is built around their
            // final positions.
            _buttonSpacer.UpdatePositions();

            EndContent(DialogModes.FixedSize);

            AddCornerCloseButton();
            UpdateColors();
        }

        private void UpdateColors() {
            foreach (NMButton button in _buttons) {
                button.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
                button.SetTextColor(ThemeManager.instance.buttonTextColor);
            }
        }

        public override void HandleAddedToStage()
        {
            base.HandleAddedToStage();
            _buttonClose.SignalRelease += HandleButtonRelease;
            foreach(NMButton button in _buttons) {
                button.SignalRelease += HandleButtonRelease;
            }
        }

        public override void HandleRemovedFromStage() {
            _buttonClose.SignalRelease -= HandleButtonRelease;
            foreach (NMButton button in _buttons) {
                button.SignalRelease -= HandleButtonRelease;
            }
            base.HandleRemovedFromStage();
        }

        private void CreateLanguageButtons()
        {
            // Starts with one horizontal row already attached, so the first button always has a
            // row to go into, even for a single language.
            _maxWidth = 0f;
            float buttonheight = 10f;
            List<FSpacer> horizontalSpacerList = new List<FSpacer>();
            int buttonsInRow = 0;
            FSpacer horizontalSpacer = new FSpacer(FSpacerType.Horizontal, false);
            horizontalSpacer.spacing = Defines.GUI_SPACING * 2;
            horizontalSpacerList.Add(horizontalSpacer);
            _buttonSpacer.AddChild(horizontalSpacer);
            for (int languageIndex = 0; languageIndex < TextManager.languages.Length; ++languageIndex) {
                NMButton button = NMButton.CreateWithLabel
                 ("Button", Assets.font, 170, ThemeManager.instance.buttonTextColor,
                 TextManager.languageNames[languageIndex], Defines.buttonTextOffset, true, 4f);
                button.data = TextManager.languages[languageIndex];
                _maxWidth = UnityEngine.Mathf.Max(_maxWidth, button.sprite.width);
                horizontalSpacer.AddChild(button);
                _buttons.Add(button);
                buttonheight = button.sprite.height;
                buttonsInRow += 1;
                // Starts a new row after every second button unless that button is the last one.
                // With 5 languages the rows hold 2, 2 and 1 buttons. With 4 languages they hold 2
                // and 2, and no empty row is left at the end.
                if (buttonsInRow >= 2 && languageIndex < (TextManager.languages.Length-1)) {
                    buttonsInRow = 0;
                    horizontalSpacer = new FSpacer(FSpacerType.Horizontal, false);
                    horizontalSpacer.spacing = Defines.GUI_SPACING * 2;
                    horizontalSpacerList.Add(horizontalSpacer);
                    _buttonSpacer.AddChild(horizontalSpacer);
                }
            }
            // Stacks the rows first, then widens every button to _maxWidth, then lays out each row
            // again so the buttons are spaced by their new widths.
            _buttonSpacer.UpdatePositions();
            foreach (NMButton button in _buttons)
            {
                button.UpdateWidth(_maxWidth);
            }
            foreach (FSpacer rowSpacer in horizontalSpacerList) {
                rowSpacer.UpdatePositions();
            }
        }

        /// <summary>
        /// Only the header and close button are refreshed, because the button labels are fixed
        /// language names and are not looked up in the text tables. The close button is placed one
        /// button width in from the background's right edge: with a 400-wide background and a
        /// 40-wide button, x = 200 - 40 = 160.
        /// </summary>
        private void RefreshLanguage()
        {
            _header.text = TextManager.GetInstance().GetText("LANGUAGE");
            _headerSpacer.UpdatePositions();
            _buttonClose.x = _dialogBackground.width * 0.5f - _buttonClose.sprite.width * 1f;
        }

        public void HandleButtonClose()
        {
            HandleButtonRelease(_buttonClose);
        }

        /// <summary>
        /// The index follows creation order, so 0 is the first entry of TextManager.languages. An
        /// index outside the list throws, because List indexing is range-checked.
        /// </summary>
        public void HandleButtonsClick(int index)
        {
            HandleButtonRelease(_buttons[index]);
        }

        /// <summary>
        /// The close button hides the dialog, records its data and detaches this handler from
        /// itself. Any other button's data is cast to a language code. If it matches the current
        /// language nothing happens; otherwise it is saved before the texts are reloaded from it.
        /// </summary>
        private void HandleButtonRelease(FButton button)
        {
            if (button == _buttonClose)
            {
                Hide(DialogAnimations.SlideUp);
                _lastPressedButtonData = button.data;
                if (_buttonClose != null) {
                    _buttonClose.SignalRelease -= HandleButtonRelease;
                }
                return;
            }
            string languageCode = (string)button.data;
            if (!TextManager.GetInstance().language.Equals(languageCode))
            {
                Settings.instance.language = languageCode;
                Settings.instance.Save();
                TextManager.GetInstance().LoadLanguage(Settings.instance.language);
                RefreshLanguage();
            }
        }

        public override void StartOpen()
        {
            base.StartOpen();
            LanguageUI.Instance.OpenUI();
        }

        public override void StartClose()
        {
            base.StartClose();
            LanguageUI.Instance.CloseUI();
        }
    }
}
