// The toast scene: a screen whose button shows the prefab "Prefabs/GUI Elements/ToastMessage" the way the
// games do (instantiated under the canvas, sized to its text, then Appear; it holds, fades, calls its
// action and is destroyed).
using TMPro;
using UnityEngine;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for a game that shows a toast (as MindStream's GameGrid does); its finishing action
    /// writes to the status text.</summary>
    public class ToastShower : MonoBehaviour
    {
        public TMP_InputField messageInput;
        public TextMeshProUGUI statusText;

        public void ShowToast()
        {
            var toast = Instantiate(Resources.Load<GameObject>("Prefabs/GUI Elements/ToastMessage"), transform);
            toast.GetComponent<RectTransform>().localPosition = new Vector3(0, 265, 0);
            var message = toast.GetComponent<ToastMessage>();
            StartCoroutine(message.SetMessage(messageInput.text, ""));
            message.SetActionWhenFinished(() => statusText.text = "Toast finished");
            message.Appear();
            statusText.text = "Toast shown";
        }
    }

    public static class ToastTest
    {
        [Scene("ToastTest")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var canvas = Canvas("Canvas").transform;
            var shower = canvas.gameObject.AddComponent<ToastShower>();
            shower.messageInput = Input("MessageInput", canvas, "Message", 0, -100);
            shower.messageInput.text = "Well done!";
            shower.statusText = Tmp("Status", canvas, "", 0, -300);
            Button("ShowToastButton", canvas, "Show toast", 0, -200, target: shower, method: "ShowToast");
        }

        [Prefab("Prefabs/GUI Elements/ToastMessage")]
        static GameObject ToastMessage()
        {
            var rt = Rect("ToastMessage", null, 0, 0, 128, 32);
            var anim = rt.gameObject.AddComponent<Animation>();
            anim.playAutomatically = false;
            anim.clip = new AnimationClip { name = "ToastAppear" };
            Image("Background", rt, 0, 0, 128, 32);
            Tmp("Text", rt, "", 0, 0, 128, 32);
            rt.gameObject.AddComponent<global::ToastMessage>();
            return rt.gameObject;
        }
    }
}
