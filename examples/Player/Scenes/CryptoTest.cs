// The crypto scene: a text field whose buttons encrypt and decrypt it with Crypto and Crypto_JAS, and save
// and read it back under the user's PPrefValues key in PlayerPrefs.
using TMPro;
using UnityEngine;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the app's callers of Crypto, Crypto_JAS and PPrefValues (none is left in src).</summary>
    public class CryptoActions : MonoBehaviour
    {
        public TMP_InputField textInput;
        public TextMeshProUGUI cipherText, plainText, prefText;

        public void Encrypt() => cipherText.text = Crypto.Encrypt(textInput.text);
        public void Decrypt() => plainText.text = Crypto.Decrypt(cipherText.text);
        public void EncryptJas() => cipherText.text = Crypto_JAS.ENCRYPT(textInput.text);
        public void DecryptJas() => plainText.text = Crypto_JAS.DECRYPT(cipherText.text);

        public void Save()
        {
            PlayerPrefs.SetString(PPrefValues.getPPInsightJson(), textInput.text);
            PlayerPrefs.Save();
        }

        public void Read() => prefText.text = PPrefValues.getPPInsightJson() + " = " + PlayerPrefs.GetString(PPrefValues.getPPInsightJson());
    }

    public static class CryptoTest
    {
        [Scene("CryptoTest")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var canvas = Canvas("Canvas").transform;
            var actions = canvas.gameObject.AddComponent<CryptoActions>();
            actions.textInput = Input("TextInput", canvas, "Text", 0, 300, 800);
            actions.cipherText = Tmp("CipherText", canvas, "", 0, 200, 1600);
            actions.plainText = Tmp("PlainText", canvas, "", 0, 100, 1600);
            actions.prefText = Tmp("PrefText", canvas, "", 0, 0, 1600);
            Button("EncryptButton", canvas, "Encrypt", -300, -150, target: actions, method: "Encrypt");
            Button("DecryptButton", canvas, "Decrypt", -100, -150, target: actions, method: "Decrypt");
            Button("EncryptJasButton", canvas, "Encrypt (JAS)", 100, -150, target: actions, method: "EncryptJas");
            Button("DecryptJasButton", canvas, "Decrypt (JAS)", 300, -150, target: actions, method: "DecryptJas");
            Button("SaveButton", canvas, "Save", -100, -250, target: actions, method: "Save");
            Button("ReadButton", canvas, "Read", 100, -250, target: actions, method: "Read");
        }
    }
}
