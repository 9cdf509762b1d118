/*
 * Shows a dimming full-screen button and, every frame while on stage, watches the colour strings
 * of a SecretPopUp. Each changed value that parses as hex is written into the ThemeManager field
 * of the matching name, and the theme is refreshed.
 */
using System;
using System.Reflection;
using System.Globalization;

namespace JalneRen {
    class ColorInputHelper : FContainer {
        private string[] _oldColors;
        private SecretPopUp _colorInput;
        private FButton _button;

        public ColorInputHelper(SecretPopUp colorInput) {
            _colorInput = colorInput;

            // Entries start null, so every non-null colour counts as changed on the first Update
            // and is applied once.
            _oldColors = new string[_colorInput.colorNames.Length];

            _button = new FButton("Blank");
            _button.sprite.alpha = 0.75f;
            _button.sprite.color = UnityEngine.Color.black;
            _button.sprite.width = Futile.screen.width;
            _button.sprite.height = Futile.screen.height;
            _button.expansionAmount = Futile.screen.width;
            AddChild(_button);

            BallBlastMain.stageGui.AddChild(this);
        }

        override public void HandleAddedToStage() {
            base.HandleAddedToStage();
            ListenForUpdate(Update);
        }

        override public void HandleRemovedFromStage() {
            RemoveListenForUpdate();
            base.HandleRemovedFromStage();
        }

        //Kolla för ändringar i färger i input texten och uppdatera
        public void Update() {
            //Kolla igenom allea färger
            for(int i = 0; i < _oldColors.Length; i++) {
                if(_colorInput.colors[i].Equals(_oldColors[i]) == false) {
                    //Färgen har blivit ändrad
                    _oldColors[i] = _colorInput.colors[i];

                    //Hexvärde av färgen, längd måste vara minst 6
                    int hexValue;
                    // The text needs at least six characters and must parse as hex, e.g. "FF8800".
                    // Shorter or invalid text is still remembered, so it is not retried until it
                    // changes again.
                    if(_oldColors[i].Length >= 6 && Int32.TryParse(_oldColors[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexValue)) {
                        //Ändra theme via reflektion
                        var field = ThemeManager.instance.GetType().GetField(_colorInput.colorNames[i]);
                        // GetField finds only a public field with that exact name. When none
                        // matches, nothing is set, but the theme is still refreshed.
                        if(field != null) {
                            field.SetValue(ThemeManager.instance, NMMath.HexToColor(_colorInput.colors[i]));
                        }
                        ThemeManager.instance.RefreshTheme();
                    }
                }
            }
        }
    }
}
