// The host example: the Splash and MainMenu scenes and the prefabs that the main menu loads, with blank art.
using UnityEngine;
using static Build;

static class MenuScenes
{
    public const int StageCount = 2;

    public static void Register()
    {
        Engine.RegisterScene("Splash", () =>
        {
            Camera();
            Obj("Splash").AddComponent<SplashScene>();
        });

        Engine.RegisterScene("MainMenu", () =>
        {
            Camera();
            var menu = Obj("MainMenu");
            var sounds = Obj("Sounds", menu);
            Sound("Button", sounds);
            Sound("Fail", sounds);
            var canvas = Obj("Canvas");
            Obj("Text0", canvas, 0f, -6f).AddComponent<UnityEngine.UI.Text>();
            Button("StartButton", null, 0f, -1f, 0f, 2f, 0.8f);
            Button("ExitButton", null, 0f, -2.5f, 0f, 2f, 0.8f);
            menu.AddComponent<MainMenu>();
        });

        Dialog("UI/ErrorDialog", "ErrorDialog");
        Dialog("UI/ExitDialogMenu", "ExitDialogMenu", "CancelButton", "ExitButton");
        Dialog("UI/UpdateDialog", "UpdateDialog", "UpdateB", "CancelB");
        Dialog("UI/VersionErrorDialog", "VersionErrorDialog", "CancelB");
        Dialog("UI/ServerDialog", "ServerDialog", "CancelB");

        Engine.RegisterAsset("UI/StageDialog", () =>
        {
            // Slot.slot = 페이지 수, Stages 아래 스테이지마다 Stage 슬롯 (첫 스테이지만 열림)
            var dialog = Obj("StageDialog", null, 0f, 0f, -8f);
            dialog.AddComponent<Slot>().slot = 1;
            var stages = Obj("Stages", dialog);
            for (int i = 1; i <= StageCount; i++)
            {
                var stage = Button("Stage", stages, -2.4f + 1.2f * i, 1f, 0f, 1f, 1f).AddComponent<Slot>();
                stage.slot = i;
                stage.isEmpty = i > 1;
            }
            Label("Page", dialog, 0f, -0.5f);
            Label("Text", dialog, 0f, 2.5f);
            Button("LeftB", dialog, -2f, -0.5f);
            Button("RightB", dialog, 2f, -0.5f);
            Button("CancelB", dialog, 0f, -1.5f);
            return dialog;
        });

        for (int i = 0; i < 15; i++)
            Engine.RegisterAsset("UI/Loading/Loading" + i, () =>
            {
                var loading = Obj("Loading", null, 0f, 0f, -9f);
                loading.AddComponent<TextMesh>().text = "Loading";
                loading.AddComponent<Loading>();
                return loading;
            });
    }

    /// <summary>A dialog in front of everything with the named buttons in a row.</summary>
    public static void Dialog(string path, string name, params string[] buttons)
    {
        Engine.RegisterAsset(path, () =>
        {
            var dialog = Obj(name, null, 0f, 0f, -8f);
            for (int i = 0; i < buttons.Length; i++) Button(buttons[i], dialog, 1.2f * i - 0.6f * (buttons.Length - 1), -1f);
            return dialog;
        });
    }
}
