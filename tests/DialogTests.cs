/*
 * Drives two dialogs from start to finish: the hidden pop-up opened by holding the settings
 * button, and the GDPR mail screen. The first test runs the whole game through GameRun.Start and
 * Commands text commands. It then reads the Stats, Core and ThemeData singletons and the saved
 * Stats data. The second test builds only the mail screen after GameRun.Reset and reads the log
 * that GameRun sends console output to.
 */
using System;
using Example;
using JalneRen;
using UnityEngine;
using UnityEngine.UI;
using Voodoo.Sauce.Internal.GDPR.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class DialogTests
    {
        [Fact]
        public void J42HoldingTheFutileSettingsButtonOverTenSecondsOpensTheSecretPopUp()
        {
            Commands commands = GameRun.Start(showOldObjects: true);
            // The touch goes to the settings button's screen position, taken from its local
            // origin, so the hold lands on that button.
            Vector2 settings = ButtonBar.instance.buttonSettings.LocalToScreen(Vector2.zero);
            string touch = "touch " + settings.x + " " + settings.y;
            commands.Run(touch);
            commands.Run("wait 5");
            commands.Run("release");
            // After a 5 s hold no pop-up exists, so this click must not open one; the next
            // assertion checks that it didn't.
            commands.Run("click Add coins");
            Assert.Empty(Object.FindObjectsOfType<SecretPopUp>());
            commands.Run(touch);
            commands.Run("wait 11");
            commands.Run("release");
            commands.Run("wait 1");
            Assert.Single(Object.FindObjectsOfType<SecretPopUp>());
            Assert.Equal(0, Stats.instance.coinsBalance);
            // Each expected balance is twice the previous one plus two: 0 gives 2, 2 gives 6, and
            // 6 gives 14.
            foreach (long coins in new long[] { 2, 6, 14 })
            {
                commands.Run("click Add coins");
                Assert.Equal(coins, Stats.instance.coinsBalance);
            }
            // The balance of 14 must also be in the saved Stats data, so adding coins is written
            // to the save.
            Assert.Contains("\"coinsBalance\":14", SavedData.Load("Stats").decryptedData);
            commands.Run("click Numbers");
            Assert.True(Core.hideBallNumbers);
            commands.Run("click Numbers");
            Assert.False(Core.hideBallNumbers);
            commands.Run("click Unlock All Skins");
            Assert.True(ThemeData.instance.GetThemeInfo("Neon").unlocked);
            // Reset must undo both earlier changes: the coins go back to 0 and the skin that
            // Unlock All Skins opened is locked again.
            commands.Run("click Reset");
            Assert.Equal(0, Stats.instance.coinsBalance);
            Assert.False(ThemeData.instance.GetThemeInfo("Neon").unlocked);
            commands.Run("click Close");
            Assert.Empty(Object.FindObjectsOfType<SecretPopUp>());
            // With the pop-up closed, Add coins must have no effect, so the balance stays at the 0
            // that Reset left.
            commands.Run("click Add coins");
            Assert.Equal(0, Stats.instance.coinsBalance);
        }

        [Fact]
        public void GdprMailRequestOpensAMailWithTheFormFields()
        {
            GameRun.Reset();
            GameObject go = new GameObject("MailScreen");
            go.placeholderBacked = true;
            VoodooGDPRMailScreen screen = go.AddComponent<VoodooGDPRMailScreen>();
            // The four Find calls expect the form's input fields as children of this object, under
            // these names.
            go.transform.Find("_idfaField").GetComponent<InputField>().text = "idfa-1";
            go.transform.Find("_descriptionField").GetComponent<InputField>().text = "Please fix";
            go.transform.Find("_nameField").GetComponent<InputField>().text = "Ann Lee";
            go.transform.Find("_emailField").GetComponent<InputField>().text = "ann@mail.test";
            screen.SendRequest();
            string log = GameRun.Log.ToString();
            // The mailto address has no recipient, and the subject is percent-escaped, so its
            // spaces become %20.
            Assert.Contains("Application.OpenURL: mailto:?subject=" + Uri.EscapeDataString("GDPR Modify request") + "&body=", log);
            foreach (string field in new[] { "Request: Modify\n", "IDFA: idfa-1\n", "Description: Please fix\n", "Name: Ann Lee\n", "Email: ann@mail.test\n", "App version: " + Application.version + "\n" })
            {
                // Each body line is escaped on its own with its newline. For example, "Name: Ann
                // Lee\n" must appear as Name%3A%20Ann%20Lee%0A.
                Assert.Contains(Uri.EscapeDataString(field), log);
            }
        }
    }
}
