// The loading scene's persistent error dialog: the ErrorSystem, its ErrorGUI and the older messaging panels.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The ErrorSystem with its dialog (the ErrorGUI: a canvas with a title, a text and buttons A, B and C,
    /// a fading sphere and two cameras) and the MessagingUI panels that the dialog replaced.</summary>
    static partial void ErrorSystem()
    {
        // Filled while inactive and then woken, as a scene's objects wake with their inspector values set.
        var root = Node("ErrorSystem", null);
        root.SetActive(false);
        var system = root.AddComponent<global::ErrorSystem>();
        system.isErrorSystem = true;

        var gui = Node("ErrorGUI", root.transform).AddComponent<ErrorGUI>();
        // Sizes are in metres: the canvas is not scaled, and SetButtons places the buttons at -0.4 to 0.4.
        var canvas = Ui("ErrorCanvas", gui.transform, typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasGroup));
        var panel = Ui("Panel", canvas.transform);
        gui.error = new ErrorMenuItem
        {
            title = SizedAt(Ui("Title", panel.transform, typeof(TextMeshProUGUI)), 1.2f, 0.15f, 0.3f).GetComponent<TextMeshProUGUI>(),
            text = SizedAt(Ui("Text", panel.transform, typeof(TextMeshProUGUI)), 1.2f, 0.3f, 0.05f).GetComponent<TextMeshProUGUI>(),
            ButtonA = ErrorButton("ButtonA", canvas.transform, system.ErrorButtonATriggered),
            ButtonB = ErrorButton("ButtonB", canvas.transform, system.ErrorButtonBTriggered),
            ButtonC = ErrorButton("ButtonC", canvas.transform, system.ErrorButtonCTriggered),
        };
        gui.errorCanvasGroup = canvas.GetComponent<CanvasGroup>();
        gui.Sphere = Node("ErrorSphere", gui.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        gui.cam2D = Node("ErrorCam2D", gui.transform, typeof(Camera)).GetComponent<Camera>();
        gui.cam2D.stereoTargetEye = StereoTargetEyeMask.None;
        gui.camVR = Node("ErrorCamVR", gui.transform, typeof(Camera)).GetComponent<Camera>();
        system.ErrorUI = gui;
        system.ErrorCanvas = canvas;

        // The dialog replaced these panels, so their canvas is off; their texts still come from languages.json.
        var messaging = Node("MessagingUI", root.transform, typeof(Canvas)).AddComponent<MessagingUI>();
        messaging.GetComponent<Canvas>().enabled = false;
        messaging.ErrorMessages = Ui("ErrorMessages", messaging.transform);
        messaging.NoConnection = MessagePanel("NoConnection", messaging.ErrorMessages.transform, LanguageEnum.Keys.NO_CONNECTION);
        messaging.LowBandwidth = MessagePanel("LowBandwidth", messaging.ErrorMessages.transform, LanguageEnum.Keys.LOW_BANDWIDTH);

        root.SetActive(true);
    }

    /// <summary>A dialog button: its image and label are children, and a click calls the ErrorSystem's handler.</summary>
    static ErrorMenuButton ErrorButton(string name, Transform parent, UnityAction click)
    {
        var button = SizedAt(Ui(name, parent, typeof(Button)), 0.3f, 0.12f, -0.3f);
        button.GetComponent<Button>().onClick.AddPersistentListener(click);
        return new ErrorMenuButton
        {
            ButtonImage = SizedAt(Ui("Image", button.transform, typeof(Image)), 0.3f, 0.12f, 0).GetComponent<Image>(),
            ButtonText = SizedAt(Ui("Label", button.transform, typeof(TextMeshProUGUI)), 0.3f, 0.12f, 0).GetComponent<TextMeshProUGUI>(),
        };
    }

    /// <summary>Gives a UI object its size and height in its parent.</summary>
    static GameObject SizedAt(GameObject ui, float width, float height, float y)
    {
        var rect = (RectTransform)ui.transform;
        rect.sizeDelta = new Vector2(width, height);
        rect.localPosition = new Vector3(0, y, 0);
        return ui;
    }

    /// <summary>A messaging panel whose 2D and 3D texts show the message of that key.</summary>
    static GameObject MessagePanel(string name, Transform parent, LanguageEnum.Keys key)
    {
        var message = Ui(name, parent).AddComponent<MessagingUIText>();
        message.MessageKey = key;
        message.text2D = Ui("Text2D", message.transform, typeof(Text)).GetComponent<Text>();
        message.text3D = Ui("Text3D", message.transform, typeof(Text)).GetComponent<Text>();
        return message.gameObject;
    }
}
