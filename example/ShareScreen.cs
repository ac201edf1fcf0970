// Builds scene "04. ShareScreen" as the scene file would: the finished picture with its buttons, the
// rate dialog and the native interstitial block, with each Button wired to its handler.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GalleryPage;

public static class ShareScreen
{
    public static void Build()
    {
        // PodesiScenu gets its own root object; its Awake sets PodesiScenu.instanca, which the
        // handlers wired below use for sound.
        Novi("PodesiScenu", null).AddComponent<PodesiScenu>();

        // SetUpBoxField4 fills or hides child 2, the native block; the container's buttons are
        // found by child index (pressed state on each button's child 0).
        GameObject canvas = Novi("ShareScreenCanvas", null);
        // Creation order fixes the child indices: container 0, rate dialog 1, native block 2. A
        // child added before NativeInterstitial would move it off the index SetUpBoxField4 uses.
        GameObject containerObject = Novi("GalleryPhotoContainer", canvas.transform);
        GameObject rateObject = Novi("RateDialog", canvas.transform);
        GameObject native = Novi("NativeInterstitial", canvas.transform);
        // Added only once all three children exist, so child 2 is already the native block.
        canvas.AddComponent<SetUpBoxField4>();

        GalleryPhotoContainer container = containerObject.AddComponent<GalleryPhotoContainer>();
        // Title and subtitle come first, so Home, PlayAgain and Share are children 2, 3 and 4 of
        // ShareButtons.
        GameObject buttons = Novi("ShareButtons", Novi("SharePanel", containerObject.transform).transform);
        Novi("ShareTitle", buttons.transform);
        Novi("ShareSubtitle", buttons.transform);
        Dugme("HomeButton", buttons.transform, container.ClickedOnHomeOptionButton);
        Dugme("PlayAgainButton", buttons.transform, container.ClickedOnPlayAgainButton);
        Dugme("ShareButton", buttons.transform, container.ClickedOnShareButton);
        // The container's children end up as SharePanel 0, GallerySetPhoto 1, SetAsWallpaperButton
        // 2, NextButton 3, YellowBackground 4.
        container.gallerySetPhoto = Novi("GallerySetPhoto", containerObject.transform).AddComponent<Image>();
        Dugme("SetAsWallpaperButton", containerObject.transform, container.ClickedOnSetAsWallpaperButton);
        container.NextButton = Novi("NextButton", containerObject.transform);
        // NextText comes first, so NextGameButton is child 1 of NextButton.
        Novi("NextText", container.NextButton.transform);
        Dugme("NextGameButton", container.NextButton.transform, container.ClickedOnNextGameButton);
        container.YellowBackground = Novi("YellowBackground", containerObject.transform);

        RateDialog rate = rateObject.AddComponent<RateDialog>();
        Dugme("RateYesButton", rateObject.transform, rate.RateGame);
        Dugme("RateNoButton", rateObject.transform, rate.HideDialog);
        container.RateDialog = rateObject;
        rateObject.SetActive(false);

        // Headline 0, description 1, icon 2, image 3, badge 4, info 5; the install and
        // tap-to-continue buttons are children 1 and 2 of the native block.
        GameObject content = Novi("NativeContent", native.transform);
        container.LogoTextNative = Novi("NativeHeadline", content.transform).AddComponent<Text>();
        container.BodyTextNative = Novi("NativeDescription", content.transform).AddComponent<Text>();
        container.GameLogoNative = Novi("NativeIcon", content.transform);
        container.GameLogoNative.AddComponent<RawImage>();
        container.TopImageNative = Novi("NativeImage", content.transform);
        container.TopImageNative.AddComponent<Image>();
        Novi("NativeAdBadge", content.transform);
        Novi("NativeInfo", content.transform);
        GameObject install = Dugme("InstallButton", native.transform, container.ClickedOnInstall);
        // Dugme already made the icon child 0, so the outline is child 1 and the Text child 2.
        Novi("InstallTextOutline", install.transform);
        Novi("InstallText", install.transform).AddComponent<Text>();
        Dugme("TapToContinueButton", native.transform, container.ClickedOnTapToContinue);
    }

    // A pressed button dims the Image on its child 0.
    static GameObject Dugme(string name, Transform parent, UnityAction handler)
    {
        GameObject go = Novi(name, parent);
        go.AddComponent<Button>().onClick.AddListener(handler);
        // Made right after the Button, so it is always child 0, where the pressed state is looked
        // up; children the caller adds start at 1.
        Novi(name + "Icon", go.transform).AddComponent<Image>();
        return go;
    }
}
