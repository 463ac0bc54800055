// The main scene's menus, dialogs, screen set-up, store and registration, diagnostics, and the controllers' fields.
using System;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MainScene
{
    partial class Parts
    {
        /// <summary>
        /// Extensions accepted by the local-video and missing-video browsers. The list includes
        /// audio formats, so an audio file can be picked as a video.
        /// </summary>
        static readonly string[] VideoExtensions = { "mp4", "mov", "avi", "mkv", "webm", "m4v", "wmv", "mp3", "wav", "m4a", "flac" };
        /// <summary>
        /// Extensions accepted by the music browser, whose chosen file goes to the playlist's
        /// SetMusic.
        /// </summary>
        static readonly string[] AudioExtensions = { "mp3", "wav", "m4a", "flac", "wma", "mp2", "au", "acc" };

        /// <summary>
        /// The local and URL address containers of the select-video panel. Their input fields are
        /// shared with the panel handler, every file browser handler, the URL handler and vpc, so
        /// Menus must build them before Browser or Wire runs.
        /// </summary>
        AddressContainer localAddress, urlAddress;
        /// <summary>
        /// These buttons are kept as fields because other methods here wire them to controllers
        /// after Menus has created them.
        /// </summary>
        Button applyButton, cancelButton, webVideoButton, storeButton, purchaseButton, closeStoreButton, alignButton;
        /// <summary>
        /// Panels kept for later wiring. Several are created switched off and become visible only
        /// through listeners or the controllers they are handed to.
        /// </summary>
        GameObject editorGo, filePanel, addPanel, selectPanel, sharePanel, unsavedPanel, buyPanel, registrationWindow, updatePanel;
        GameObject setUpWizard, newPresentationPanel, webcamSelection, webcamOption, storeContent, storeItem, mirrorVideoInfo, webcamInfo;
        /// <summary>
        /// The four screen-count buttons, in order One to Four. The wizard also receives the first
        /// as its load-video button and the second as its webcam button.
        /// </summary>
        Button[] setUpButtons;
        Text updateHeader;
        /// <summary>
        /// Wire hands the modal's message text and the modal object to imc.
        /// </summary>
        ModalPanel modal;
        /// <summary>
        /// The help panel also receives demo for its Demo button.
        /// </summary>
        HelpPanelHandler help;

        /// <summary>
        /// Builds the editor UI under the canvas: the left side buttons, both panel toggles, and
        /// the file, add, select-video, share, unsaved-changes, help and store panels, most of them
        /// as children of the editor object. The controllers whose methods become listeners here
        /// (store, registration, wizard, imc, vpc, share) must already exist. Menus must run before
        /// the other builders, because they read the fields it fills.
        /// </summary>
        void Menus()
        {
            // The editor object carries the Animator that AnimatorParameterSetter drives. editor
            // is read from this object before the buttons below use its methods as listeners.
            editorGo = Ui("Editor UI", canvasRoot, typeof(Animator), typeof(EditorUIControl), typeof(PanelActivationHandler), typeof(AnimatorParameterSetter));
            editor = editorGo.GetComponent<EditorUIControl>();
            Set(editorGo.GetComponent<AnimatorParameterSetter>(), "animator", editorGo.GetComponent<Animator>());
            Transform E = editorGo.transform;
            leftPanel = Rect(Ui("Left Panel", canvasRoot));
            // Order matters here: the fourth entry, Help, becomes the alignment tool's help button
            // in Screens, and Wire hands the whole array to editor as its side buttons.
            sideButtons = new[]
            {
                Btn("File Button", leftPanel, "File", editor.ShowFilePanel),
                Btn("Add Button", leftPanel, "Add", editor.ShowAddPanel),
                storeButton = Btn("Store Button", leftPanel, "Store", store.DirectToStore),
                Btn("Help Button", leftPanel, "Help", editor.ShowHelpPanel),
            };
            // The right panel starts at x 500 and toggles to 800; the left panel starts at 0 and
            // toggles to -300.
            rightToggle = PanelToggle("Right Panel Toggle", rightPanel, 500, 800);
            leftToggle = PanelToggle("Left Panel Toggle", leftPanel, 0, -300);
            // Both toggle-on and toggle-off reposition the speed indicator, so it follows the
            // right panel either way.
            var slide = rightToggle.GetComponent<RightPanelToggle>();
            var speedSlide = speedIndicator.GetComponent<SpeedIndicatorPositionToggle>();
            slide.onToggleOnEvent.AddListener(speedSlide.PositionSpeedIndicator);
            slide.onToggleOffEvent.AddListener(speedSlide.PositionSpeedIndicator);
            // The right panel is also set to x 500 on Awake, which matches the start position its
            // toggle has just set.
            Set(Add<SetRtAnchoredPositionOnAwake>(rightPanel.gameObject), "anchoredPosOnAwake", new Vector2(500, 0));
            // Beginning a swipe drag on the right panel invokes the toggle's click, so a swipe
            // goes through the same toggle path as pressing the button.
            var swipe = Add<DrawerHandlerSwipeController>(rightPanel.gameObject);
            (Get(swipe, "onBegineDrag") as UnityEvent<PointerEventData>).AddListener(e => rightToggle.onClick.Invoke());

            filePanel = Ui("File Panel", E);
            Btn("New File Button", filePanel.transform, "New", imc.HandleNewPresentation);
            // Open and Save enable browser components that Wire creates later. These lambdas read
            // the fields only when clicked, so the buttons still work although they are built
            // first.
            Btn("Open File Button", filePanel.transform, "Open", () => loadBrowser.enabled = true);
            Btn("Save File Button", filePanel.transform, "Save", () => saveBrowser.enabled = true);
            Btn("Share File Button", filePanel.transform, "Share", editor.ShowIMKSharePanel);
            // Screens starts the wizard's new-presentation path, the same one as the wizard's own
            // New button.
            Btn("Set Up Screens Button", filePanel.transform, "Screens", wizard.NewPresentation);

            addPanel = Ui("Add Panel", E);
            Btn("Add Video Button", addPanel.transform, "Video", editor.ShowSelectVideoPanel);
            Btn("Playlist Button", addPanel.transform, "Playlist", editor.ShowPlaylistPanel);

            // The select-video panel: a local path (typed or browsed) or a URL, then Apply.
            selectPanel = Ui("Select Video Panel", E);
            // Each address container points at its own input field through to, and vpc receives
            // both containers, local first, in Wire.
            localAddress = Ui<AddressContainer>("Local Address Container", selectPanel.transform);
            localAddress.to = Field("Local Address Input", localAddress.transform);
            urlAddress = Ui<AddressContainer>("URL Input Panel", selectPanel.transform);
            urlAddress.to = Field("URL Input Field", urlAddress.transform);
            Off(urlAddress.gameObject);
            // Local and Web each show their own address container and hide the other one. The URL
            // container starts hidden, so local is the default.
            Btn("Local Video Button", selectPanel.transform, "Local", Show(localAddress.gameObject, true), Show(urlAddress.gameObject, false));
            webVideoButton = Btn("Web Video Button", selectPanel.transform, "Web", Show(urlAddress.gameObject, true), Show(localAddress.gameObject, false));
            Btn("Browse Button", selectPanel.transform, "Browse", () => localBrowser.enabled = true);
            // Apply hands over to vpc, which receives the address containers and this button in
            // Wire.
            applyButton = Btn("Apply Button", selectPanel.transform, "Apply", () => vpc.ApplyVideo(""));
            cancelButton = Btn("Cancel Video Button", selectPanel.transform, "Cancel", editor.ResetAllMenuStates);

            sharePanel = Ui("IMK Share Panel", E);
            var shareAddress = Ui<AddressContainer>("Share Address Container", sharePanel.transform);
            shareAddress.to = Field("Share Address Input", shareAddress.transform);
            // The share handler receives this field as its address field, and imc for the
            // presentation it shares.
            Set(share, "addressField", shareAddress.to);
            Set(share, "intellimarkController", imc);
            Btn("Email Share Button", sharePanel.transform, "Email", share.ShareByEmail);
            Btn("SMTP Share Button", sharePanel.transform, "SMTP", share.ShareBySmtp);
            Btn("Upload Button", sharePanel.transform, "Upload", share.Upload);
            Btn("Android Share Button", sharePanel.transform, "Share", share.ShareOnAndroid);
            Btn("Close Share Button", sharePanel.transform, "Close", editor.ResetAllMenuStates);

            unsavedPanel = Ui("Unsaved Panel", E);
            Btn("Save Unsaved Button", unsavedPanel.transform, "Save", imc.SaveUnsaved);
            Btn("Don't Save Button", unsavedPanel.transform, "Don't Save", imc.NoSaveUnsaved);
            Btn("Cancel Unsaved Button", unsavedPanel.transform, "Cancel", imc.CancelUnsaved);

            // TutorialOpener sits on the help panel's own object, and the Tutorial button calls
            // it.
            help = Ui<HelpPanelHandler>("Help Panel", E, typeof(TutorialOpener));
            Set(help, "demoVideoHandler", demo);
            Btn("Tutorial Button", help.transform, "Tutorial", help.GetComponent<TutorialOpener>().OpenTutorial);
            Btn("Feedback Button", help.transform, "Feedback", help.SendFeedback);
            Btn("Website Button", help.transform, "Website", help.DirectToWebsite);
            Btn("Demo Video Button", help.transform, "Demo", help.PlayDemoVideo);

            // The store: products listed into the holder from its template (title, buy button with price and hidden id, description).
            GameObject shop = Ui("Shopping Panel", E);
            // The item's children are created in the order Title, Buy Button (holding Price and a
            // hidden Product ID), Description. The template is then switched off, and Network
            // gives it to the store as its item prefab, with the holder as its content.
            storeContent = Ui("Product Holder", shop.transform);
            storeItem = Ui("Store Item", storeContent.transform);
            Label("Title", storeItem.transform, "");
            var buy = Btn("Buy Button", storeItem.transform, null, store.PurchaseItem);
            // The detector listens to its own event, so raising detectBuyButtons sets this button
            // as the active one.
            var detector = Add<VideoHOPStoreBuyButtonDetector>(buy.gameObject);
            detector.detectBuyButtons.AddListener(detector.SetActiveButton);
            Label("Price", buy.transform, "");
            // The product id label stays with the buy button but is not shown.
            Off(Label("Product ID", buy.transform, "").gameObject);
            Label("Description", storeItem.transform, "");
            Off(storeItem);
            closeStoreButton = Btn("Close Store Button", shop.transform, "Close", editor.ResetAllMenuStates);
            // The store's Register button calls the registration handler's OnClickPurchaseButton,
            // and registration receives this button in Network.
            purchaseButton = Btn("Purchase Button", shop.transform, "Register", registration.OnClickPurchaseButton);
            buyPanel = Ui("In App Purchase Panel", E);
            // The in-app purchase panel's only button calls BuyLicense on the registration
            // handler.
            Btn("Buy License Button", buyPanel.transform, "Buy", registration.BuyLicense);

            // PanelActivationHandler receives each panel under its own field name. The
            // registration panel is added in Network, once that window exists.
            var panels = editorGo.GetComponent<PanelActivationHandler>();
            Set(panels, "filePanel", filePanel);
            Set(panels, "elementsPanel", addPanel);
            Set(panels, "unsavedChangesPanel", unsavedPanel);
            Set(panels, "openVideoPanel", selectPanel);
            Set(panels, "imkSharePanel", sharePanel);
            Set(panels, "inAppPurchasePanel", buyPanel);
            Set(panels, "localAddressInput", localAddress.to);
            Set(panels, "urlAddressInput", urlAddress.to);
        }

        // A side panel's toggle: the button flips its ToggleHandler, whose on and off both slide the panel.
        Button PanelToggle(string name, RectTransform panel, float start, float toggled)
        {
            // Puts the panel at its start x straight away, keeping its y, so the first slide
            // begins from a known place.
            panel.anchoredPosition = new Vector2(start, panel.anchoredPosition.y);
            Button b = Btn(name, canvasRoot, null);
            Add<CanvasGroup>(b.gameObject);
            // The button flips the ToggleHandler's state, and both onToggleOn and onToggleOff call
            // the same DoTransitionWrapper. So every click slides the panel, which
            // RightPanelToggle moves between its start and toggled positions.
            var state = Add<ToggleHandler>(b.gameObject);
            var slide = Add<RightPanelToggle>(b.gameObject);
            slide.mainPanel = panel;
            slide.tabletPanelStartingPt = start;
            slide.toggledXPosition = toggled;
            b.onClick.AddListener(state.TogglePlayState);
            ((UnityEvent)Get(state, "onToggleOn")).AddListener(slide.DoTransitionWrapper);
            ((UnityEvent)Get(state, "onToggleOff")).AddListener(slide.DoTransitionWrapper);
            return b;
        }

        /// <summary>
        /// Builds the mark confirm dialogue, the update panel, both fullscreen handlers with their
        /// fading controls, the watermark and the modal panel. It reads fields that Menus and
        /// earlier builders fill (editor, editorGo, imc, vpc, panels, the playback controls). It
        /// creates alignment, fullscreen, fadeControls, exitTutorial and the hover area that
        /// Screens, Wire and Drag use later, so it must run before them.
        /// </summary>
        void Dialogs()
        {
            // The mark dialogue; child 4 is what VideoAlignmentTool hides while it runs (not the confirm button, which its steps use),
            // children 5 and 6 are the add and edit variants that IntellimarkController switches (Use Existing only in the edit one).
            confirm = Ui<IntellimarkConfirmDialogue>("Mark Confirm Dialogue", canvasRoot, typeof(Image));
            Stretch(confirm);
            Transform D = confirm.transform;
            Set(confirm, "message", Label("Message", D, ""));
            // Option i of each dropdown stands for entry i of the array handed over with it. The
            // third speed option, "1.5x", means 1.5, and the loop option "3x" means 3. Each label
            // list and its value array must keep the same length and order.
            var speeds = new[] { 1f, 1.25f, 1.5f, 1.75f, 2f, 2.5f, 3f, 4f, 6f, 8f, 100f };
            Set(confirm, "speedSelectionDropdown", Drop("Speed Dropdown", D, speeds.Select(s => s + "x").ToArray()));
            Set(confirm, "speedSelectionDropdownValues", speeds);
            var loops = Enumerable.Range(1, 10).ToArray();
            Set(confirm, "loopCountSelectionDropdown", Drop("Loop Count Dropdown", D, loops.Select(n => n + "x").ToArray()));
            Set(confirm, "loopCountSelectionValues", loops);
            Button apply = Btn("Mark Apply Button", D, null);
            Set(confirm, "confirmButton", apply);
            Set(confirm, "buttonLabel", Label("Button Label", apply.transform, "OK"));
            // The divider becomes child 4, after Message, both dropdowns and the apply button. Add
            // Buttons and Edit Buttons follow as 5 and 6, so adding a child before them shifts
            // every index the dialogue relies on.
            Ui<Image>("Button Divider", D);
            // Cancel also undoes what ConfigureForSpeedSelection and ConfigureForCropAndZoom set, as their confirm handlers do.
            Mask mask = panels[0].maskRect.GetComponent<Mask>();
            // The listeners run in this order: imc cancels first, then the menus reset and the
            // dialogue hides, then play/pause, seek, the crop border and the mask are restored.
            UnityAction[] cancel = { imc.Cancel, editor.ResetAllMenuStates, Show(confirm.gameObject, false),
                () => playPause.interactable = true, () => seek.interactable = true, Show(cropArea, false), () => mask.enabled = true };
            // The edit variant starts switched off, so a fresh dialogue shows the add buttons.
            GameObject add = Ui("Add Buttons", D), edit = Off(Ui("Edit Buttons", D));
            Btn("Cancel Mark Button", add.transform, "Cancel", cancel);
            // Use Existing gets no listener here; it is only handed to the dialogue.
            Set(confirm, "useExistingButton", Btn("Use Existing Button", edit.transform, "Keep"));
            // Cancelling an edit goes back to the add variant, as confirming one does in IntellimarkController.
            Btn("Cancel Edit Button", edit.transform, "Cancel", cancel.Concat(new[] { Show(add, true), Show(edit, false) }).ToArray());
            // The dialogue receives the same crop border, mask, play/pause toggle and seek slider
            // that the cancel listeners restore.
            Set(confirm, "cropAreaBorder", cropArea);
            Set(confirm, "videoPanelMask", mask);
            Set(confirm, "playPauseToggle", playPause);
            Set(confirm, "seekSlider", seek);
            Set(confirm, "videoPanelController", vpc);
            Set(confirm, "editorUIControl", editor);
            Set(confirm, "intellimarkController", imc);
            Set(confirm, "videoAlignmentTool", alignment = Ctl<VideoAlignmentTool>("Video Alignment Tool"));

            // The panel starts hidden and is shown only through OnUpdated. Its header goes to
            // versionChecker, whose DisplayAvailableUpdate runs on OnUpdateFound.
            updatePanel = Off(Ui("Update Panel", canvasRoot));
            updateHeader = Label("Update Panel Header Text", updatePanel.transform, "");
            Btn("Get Update Button", updatePanel.transform, "Update", versionChecker.FetchUpdate);
            Btn("Close Update Panel Button", updatePanel.transform, "Close", Show(updatePanel, false));
            Set(versionChecker, "updatePanelHeaderText", updateHeader);
            versionChecker.OnUpdateFound.AddListener(versionChecker.DisplayAvailableUpdate);
            versionChecker.OnUpdated.AddListener(Show(updatePanel, true));

            // Fullscreen: the footer with its fades, the click and hover areas, and both handlers.
            fullscreenContainer = Off(Ui("Fullscreen Container", canvasRoot, typeof(CanvasGroup), typeof(UiFadeController), typeof(PointerEnterHandler), typeof(PointerExitHandler)));
            Size(fullscreenContainer.transform, 1725, 100); // the footer: the 1665 slider and the fullscreen button narrowed to 60
            // The footer's fader is set to fade out automatically with a time of 3. The exit
            // tutorial button is handed to the same fader below.
            controlsFade = fullscreenContainer.GetComponent<UiFadeController>();
            Set(controlsFade, "autoFadeOut", true);
            Set(controlsFade, "autoFadeOutTime", 3f);
            // Clicking this area makes the playback controls visible. The area also receives the
            // footer, the fader and its own object.
            fadeControls = Ui<FullscreenControlsFadeController>("Click To Show Playback Controls", canvasRoot, typeof(Image), typeof(Button), typeof(CanvasGroup));
            fadeControls.onPointerClick.AddListener(e => fadeControls.MakePlaybackControlsVisible());
            Set(fadeControls, "fullscreenContainer", fullscreenContainer);
            Set(fadeControls, "uiFadeController", controlsFade);
            Set(fadeControls, "clickToShowPlaybackControls", fadeControls.gameObject);
            // Pointer enter and exit on the footer are forwarded to the fade controller's hover
            // handlers.
            fullscreenContainer.GetComponent<PointerEnterHandler>().onHover.AddListener(e => fadeControls.HandlePlaybackControlsHover());
            fullscreenContainer.GetComponent<PointerExitHandler>().onUnhover.AddListener(e => fadeControls.HandlePlaybackControlsStopHover());
            // Drag finds this object again by its name, so the name must stay as it is.
            var hover = Ui<PlaybackHoverController>("Hover To Show Playback Controls", canvasRoot, typeof(CanvasGroup));
            Set(hover, "canvas", canvas);
            // Exit Tutorial closes the demo video and starts hidden. The controls fader, the
            // modal's fader and demo all receive this same button.
            exitTutorial = Btn("Exit Tutorial Button", canvasRoot, "Exit", demo.CloseDemoVideo);
            Off(exitTutorial.gameObject);
            Set(controlsFade, "exitTutorialButton", exitTutorial);

            // The watermark is bounded by the video container. Registration and both fullscreen
            // handlers receive it later.
            watermark = Ui<WatermarkController>("Watermark", canvasRoot, typeof(Image));
            Set(watermark, "image", watermark.GetComponent<Image>());
            Set(watermark, "bounds", videoContainer);

            // The fullscreen handler receives every part it switches between windowed and
            // fullscreen, and the fullscreen button toggles it.
            fullscreen = Ctl<FullScreenHandler_MM>("Fullscreen Handler");
            Set(fullscreen, "fullscreenContainer", fullscreenContainer);
            Set(fullscreen, "playbackControlsPanel", playbackControls);
            Set(fullscreen, "videoSliderContainer", sliderContainer);
            Set(fullscreen, "markerBar", markerBar);
            Set(fullscreen, "playPauseToggle", playPause);
            Set(fullscreen, "videoPanelContainer", videoContainer);
            Set(fullscreen, "mainUIContainer", editorGo);
            Set(fullscreen, "fullscreenButton", fullscreenButton);
            Set(fullscreen, "watermark", watermark.gameObject);
            Set(fullscreen, "editorUIControl", editor);
            Set(fullscreen, "videoPanelController", vpc);
            Set(fullscreen, "fullscreenControlsFadeController", fadeControls);
            Set(fullscreen, "uiFadeController", controlsFade);
            // Both icons are looked up by name under the fullscreen button, so those children must
            // exist by now, or .gameObject fails on null.
            Set(fullscreen, "fullscreenIcon", fullscreenButton.transform.Find("Fullscreen Icon").gameObject);
            Set(fullscreen, "windowedIcon", fullscreenButton.transform.Find("Windowed Icon").gameObject);
            fullscreenButton.onClick.AddListener(fullscreen.ToggleFullscreen);

            // A second fullscreen handler, toggled by the Holo button. Wire gives this one to
            // editor, while demo gets the other one.
            holo = Ctl<FullScreenHandler_Holo>("Fullscreen Handler Holo");
            Btn("Holo Fullscreen Button", canvasRoot, null, holo.ToggleFullscreen);
            // The canvas must already have a child named Background, which Diagnostics also gives
            // a SetUiColor.
            Set(holo, "background", canvasRoot.Find("Background").GetComponent<Image>());
            Set(holo, "backgroundColorFullScreen", Color.black);
            Set(holo, "videoContainer", videoContainer);
            // This container stretches over the canvas. The bottom, marker and annotation parts
            // are placed in it for fullscreen.
            GameObject holoContainer = Ui("Holo Fullscreen Container", canvasRoot, typeof(CanvasGroup));
            Stretch(holoContainer.transform);
            Set(holo, "fsContainer", Rect(holoContainer));
            // The Holo handler receives the play/pause toggle's sprite switcher.
            Set(holo, "uiToggleSpriteSwitcher", playPause.GetComponent<UiToggleSpriteSwitcher>());
            Set(holo, "videoPanelController", vpc);
            Set(holo, "watermark", Rect(watermark));
            Set(holo, "bottomPanel", Rect(bottomPanel));
            Set(holo, "markerAndTimestampPanel", Rect(markerPanel));
            Set(holo, "annotationDisplay", Rect(annotationText.transform.parent));
            // Full screen: the stretched video container with no offsets; the other parts keep their sizes, placed in the
            // full-screen container, the watermark raised as FullScreenHandler_MM raises it.
            Set(holo, "videoContainerFS", new FullScreenHandler_Holo.RectInfo());
            // The watermark keeps its current rect but sits at (-45, 225) in fullscreen.
            Set(holo, "watermarkFS", new FullScreenHandler_Holo.RectInfo(Rect(watermark)) { anchoredPosition = new Vector2(-45, 225) });
            // Each RectInfo is built from the part's current rect, so these calls must come after
            // the parts have their windowed sizes.
            foreach (var (part, rt) in new[] { ("bottomPanelFS", Rect(bottomPanel)), ("markerAndTimestampPanelFS", Rect(markerPanel)), ("annotationDisplayFS", Rect(annotationText.transform.parent)) })
                Set(holo, part, new FullScreenHandler_Holo.RectInfo(rt) { parent = holoContainer.transform });

            // The modal does not start faded out, and its fader receives the exit tutorial button,
            // as the controls fader does.
            modal = Ui<ModalPanel>("Modal Panel", canvasRoot, typeof(CanvasGroup), typeof(UiFadeController));
            Set(modal.GetComponent<UiFadeController>(), "startFadedOut", false);
            Set(modal.GetComponent<UiFadeController>(), "exitTutorialButton", exitTutorial);
            GameObject window = Ui("Window", modal.transform, typeof(Image));
            // The window is 600 by 200 and the message is 560 by 200, which leaves 40 units of
            // width beside the text.
            Size(window.transform, 600, 200);
            modal.WindowObject = window;
            // The container is the modal's own object, with the window as its child.
            modal.ContainerObject = modal.gameObject;
            modal.MessageText = Label("Message Text", window.transform, "");
            Size(modal.MessageText, 560, 200);
            modal.IconImage = Ui<Image>("Icon Image", window.transform);
            // Yes, No and Cancel get no listeners here; they are only handed to the modal.
            modal.YesButton = Btn("Yes Button", window.transform, "Yes");
            modal.NoButton = Btn("No Button", window.transform, "No");
            modal.CancelButton = Btn("Cancel Button", window.transform, "Cancel");
        }

        // The set-up wizard, webcam choices, mirror-mimic webcam panel and the alignment tool.
        void Screens()
        {
            setUpWizard = Ui("Set Up Wizard", canvasRoot);
            // Open enables the load browser, which Wire creates later and which is read only on
            // click, and hides the wizard.
            Button existing = Btn("Existing Presentation Button", setUpWizard.transform, "Open", () => loadBrowser.enabled = true, Show(setUpWizard, false));
            Button fresh = Btn("New Presentation Button", setUpWizard.transform, "New", wizard.NewPresentation);
            newPresentationPanel = Off(Ui("New Presentation Panel", setUpWizard.transform));
            Text header = Label("Set Up Header Text", newPresentationPanel.transform, "Select the Number of Screens");
            // Buttons One to Four are numbered 1 to 4 in their names and all call MoveToNextStage.
            // The wizard receives each one as setUpButton1 to setUpButton4.
            setUpButtons = new[] { "One", "Two", "Three", "Four" }
                .Select((s, i) => Btn("Set Up Button " + (i + 1), newPresentationPanel.transform, s, wizard.MoveToNextStage)).ToArray();

            // Children 0 and 1 of the webcam panel are its header and the option template.
            webcamSelection = Off(Ui("Webcam Selection Panel", canvasRoot));
            Label("Webcam Selection Header", webcamSelection.transform, "Select a Webcam");
            // The option template holds a DisplayUGUI preview and a button that calls AddWebCam.
            // It is switched off and given to the wizard as webcamOptionPrefab.
            webcamOption = Ui("Webcam Option", webcamSelection.transform);
            Ui<DisplayUGUI>("Webcam Option Display", webcamOption.transform);
            Btn("Webcam Option Button", webcamOption.transform, "", wizard.AddWebCam);
            Off(webcamOption);

            Set(wizard, "setUpWizard", setUpWizard);
            Set(wizard, "videoPanelContainer", panelContainer);
            // The wizard receives the same panels array that vpc receives in Wire.
            Set(wizard, "videoPanels", panels);
            Set(wizard, "existingPresentationButton", existing);
            Set(wizard, "newPresentationButton", fresh);
            Set(wizard, "newPresentationPanel", newPresentationPanel);
            Set(wizard, "setUpHeaderText", header);
            for (int i = 0; i < 4; i++) Set(wizard, "setUpButton" + (i + 1), setUpButtons[i]);
            Set(wizard, "videoPanelController", vpc);
            Set(wizard, "videoInfoButtonController", videoButtons);
            Set(wizard, "videoTypeTags", typeTags);
            ((UnityEvent)Get(wizard, "onPlaylistVideoAdded")).AddListener(editor.ShowSelectVideoPanel);
            // The second and first screen-count buttons double as the webcam and load-video
            // buttons, so their order in setUpButtons matters.
            Set(wizard, "webcamButton", setUpButtons[1]);
            Set(wizard, "loadVideoButton", setUpButtons[0]);
            Set(wizard, "videoViewportContent", videoListContent);
            Set(wizard, "webCamSelectionPanel", webcamSelection);
            Set(wizard, "urlInputPanel", urlAddress.gameObject);
            // The third mark button is handed over as the zoom mark button.
            Set(wizard, "zoomMarkButton", markButtonsBar[2]);
            Set(wizard, "videoPanel1Mask", panels[0].maskRect.gameObject);
            Set(wizard, "cropAreaBorder", cropArea.GetComponent<Image>());
            wizard.webcamOptionPrefab = webcamOption;
            // The webcam display shares the selection panel and the wizard, and receives the blank
            // texture as its black texture.
            Set(webCamDisplay, "webCamSelectionPanel", webcamSelection);
            Set(webCamDisplay, "setUpWizardHandler", wizard);
            Set(webCamDisplay, "blackTexture", blank);

            // The mirror-mimic panel holds a webcam view whose CanvasGroup alpha the slider below
            // sets, a hidden list of webcam options, the webcam and background-video info buttons,
            // and the exit, rotate, close and align buttons.
            GameObject mm = Ui("Mirror Mimic Panel", canvasRoot);
            var webcamHolder = Ui<CanvasGroup>("Webcam Panel Holder", mm.transform);
            var webcamPanel = Ui<RawImage>("Webcam Panel", webcamHolder.transform);
            GameObject options = Off(Ui("Webcam Options Panel", mm.transform));
            Transform optionList = Ui("Webcam Options Content", options.transform).transform;
            webcamInfo = Ui("Webcam Info Button", mm.transform, typeof(Image), typeof(Button), typeof(CanvasGroup));
            // Clicking the webcam info button opens the options list, and picking an option closes
            // it again.
            webcamInfo.GetComponent<Button>().onClick.AddListener(Show(options, true));
            // Webcam Image is child 0 of the info button, which the alignment tool receives as its
            // webcam icon. It starts hidden and holds the rotate and close buttons.
            Transform webcamImage = Off(Ui<RawImage>("Webcam Image", webcamInfo.transform).gameObject).transform;
            Label("Webcam Placeholder Text", webcamInfo.transform, "Select a webcam");
            Ui<Image>("Webcam Frame", webcamInfo.transform);
            Label("Webcam Name Text", webcamInfo.transform, "Webcam");
            // Child indices as VideoInfoButtonController reads them: 0 preview, 1 placeholder, 3 label, 9 remove.
            // The button takes the playlist's first entry as the background video (usable while there is one, see Wire); its remove button clears it.
            mirrorVideoInfo = Ui("Mirror Mimic Video Info Button", mm.transform, typeof(Image), typeof(Button), typeof(CanvasGroup));
            // Starts not interactable. Wire turns it on when the first video is selected and off
            // when no video is loaded.
            mirrorVideoInfo.GetComponent<Button>().interactable = false;
            // Clicking the info button calls HandleMirrorMimicRemoveButton with true; the remove
            // button below calls it with false.
            mirrorVideoInfo.GetComponent<Button>().onClick.AddListener(() => videoButtons.HandleMirrorMimicRemoveButton(true));
            Off(Ui<RawImage>("Video Preview", mirrorVideoInfo.transform).gameObject);
            Label("Video Placeholder Text", mirrorVideoInfo.transform, "Select a background video");
            Ui<Image>("Video Frame", mirrorVideoInfo.transform);
            Label("Background Video Label", mirrorVideoInfo.transform, "Background Video");
            // Parts 4 to 8 fill the indices between the label at 3 and the remove button, so the
            // remove button lands at 9.
            for (int i = 4; i < 9; i++) Ui<Image>("Video Info Part " + i, mirrorVideoInfo.transform);
            Off(Btn("Remove Background Video Button", mirrorVideoInfo.transform, "Remove", () => videoButtons.HandleMirrorMimicRemoveButton(false)).gameObject);
            GameObject option = Ui("Mirror Webcam Option", optionList, typeof(Image), typeof(Button));
            Ui<RawImage>("Mirror Webcam Preview", option.transform);
            Label("Mirror Webcam Name", option.transform, "");
            // Listeners run in the order they were added, so the webcam is selected first, through
            // PersistentCall.On with the option itself as argument, and only then is the list
            // hidden.
            option.GetComponent<Button>().onClick.AddListener(PersistentCall.On(option, mirror, nameof(mirror.SelectWebcam), option));
            option.GetComponent<Button>().onClick.AddListener(Show(options, false));
            Off(option);
            Button exitFullscreen = Btn("Exit Fullscreen Button", mm.transform, "Exit", fullscreen.ToggleFullscreen);
            // The exit fullscreen button also gets a UiButtonOnClickController that refers back to
            // the button itself.
            Set(Add<UiButtonOnClickController>(exitFullscreen.gameObject), "button", exitFullscreen);
            // In the webcam image that SelectWebcam shows and CloseCurrentWebcamTexture hides: only while a webcam is selected.
            Btn("Rotate Webcam Button", webcamImage, "Rotate", mirror.RotateWebcamPanel);
            Btn("Close Webcam Button", webcamImage, "Close", mirror.CloseCurrentWebcamTexture);
            Set(mirror, "webcamInfoButton", webcamInfo);
            Set(mirror, "webcamOptionPrefab", option);
            Set(mirror, "mainCanvas", canvas);
            Set(mirror, "webcamPanel", webcamPanel);
            Set(mirror, "blackTexture", blank);
            Set(mirror, "editorUIControl", editor);
            Set(mirror, "ExitFullscreenButton", exitFullscreen);
            // The previous, next and stop buttons go to the mirror handler together as its video
            // control buttons.
            Set(mirror, "videoControlButtons", new[] { previousButton, nextButton, stopButton });

            // Align starts the alignment tool. The tool receives the side buttons, the fullscreen
            // button and both info buttons' CanvasGroups below.
            alignButton = Btn("Video Alignment Button", mm.transform, "Align", alignment.StartAlignment);
            // The marker sits inside the first panel's mask and starts hidden. Its event triggers
            // give the tool the drag start and drag events, and switch the cursor on pointer enter
            // and exit.
            Image marker = Ui<Image>("Alignment Marker", panels[0].maskRect);
            Off(marker.gameObject);
            Trigger(marker.gameObject, EventTriggerType.BeginDrag, alignment.SetCursorStartPosition);
            Trigger(marker.gameObject, EventTriggerType.Drag, alignment.DragAlignmentMarker);
            Trigger(marker.gameObject, EventTriggerType.PointerEnter, e => alignment.SetCursorToDrag());
            Trigger(marker.gameObject, EventTriggerType.PointerExit, e => alignment.SetCursorToDefault());
            Set(alignment, "alignmentMarker", marker);
            // The drag cursor is a new, blank 32 by 32 texture.
            Set(alignment, "dragCursor", new Texture2D(32, 32));
            Set(alignment, "videoPanelMask", panels[0].maskRect.gameObject);
            Set(alignment, "intellimarkConfirmDialogue", confirm);
            // The tool receives the confirm dialogue's object as containerAddApplies, in addition
            // to the dialogue itself.
            Set(alignment, "containerAddApplies", confirm.gameObject);
            // The slider runs from 0 to 1, starts at 0.5 and sets the webcam holder's alpha
            // directly, besides being handed to the tool.
            Set(alignment, "webcamAlphaSlider", Sld("Webcam Alpha Slider", mm.transform, 0, 1, 0.5f, a => webcamHolder.alpha = a));
            // These are child 0 of each info button: the video preview and the webcam image.
            Set(alignment, "videoPreview", mirrorVideoInfo.transform.GetChild(0).gameObject);
            Set(alignment, "webcamIcon", webcamInfo.transform.GetChild(0).gameObject);
            Set(alignment, "videoPanelDisplayUGUI", panels[0].displayUGui);
            Set(alignment, "fullScreenButton", fullscreenButton);
            Set(alignment, "videoAlignmentButton", alignButton);
            Set(alignment, "shoppingButton", storeButton);
            Set(alignment, "helpButton", sideButtons[3]);
            Set(alignment, "backgroundVideoButton", mirrorVideoInfo.GetComponent<CanvasGroup>());
            Set(alignment, "webcamButton", webcamInfo.GetComponent<CanvasGroup>());
        }

        // Registration dialogue and the store handler's parts.
        void Network()
        {
            // The registration window starts hidden and holds the email and licence fields. Each
            // field's change reruns its format check, and the invalid texts and valid indicators
            // that go with the checks also start hidden.
            registrationWindow = Off(Ui("Registration Dialogue Window", canvasRoot, typeof(Image)));
            Transform R = registrationWindow.transform;
            InputField email = Field("Email Address Field", R);
            email.onValueChanged.AddListener(s => registration.EmailAddressFormat());
            InputField license = Field("License Field", R);
            license.onValueChanged.AddListener(s => registration.SerialNumberFormat());
            Set(registration, "emailAddressField", email);
            Set(registration, "invalidAddressText", Off(Label("Invalid Address Text", R, "Invalid email address").gameObject).GetComponent<Text>());
            Set(registration, "validAddressIndicator", Off(Ui<Image>("Valid Address Indicator", R).gameObject).GetComponent<Image>());
            Set(registration, "licenseField", license);
            Set(registration, "invalidLicenseText", Off(Label("Invalid License Text", R, "Invalid serial number").gameObject).GetComponent<Text>());
            Set(registration, "validLicenseIndicator", Off(Ui<Image>("Valid License Indicator", R).gameObject).GetComponent<Image>());
            // Register calls CheckLicense, while Close only hides the window.
            Btn("Register Button", R, "Register", registration.CheckLicense);
            Btn("Close Registration Button", R, "Close", Show(registrationWindow, false));
            Set(registration, "registrationDialogueWindow", registrationWindow);
            Set(registration, "watermark", watermark);
            Set(registration, "storeButton", storeButton.gameObject);
            Set(registration, "purchaseButton", purchaseButton);
            Set(registration, "editorUIControl", editor);
            Set(registration, "demoVideoHandler", demo);
            // PanelActivationHandler receives the registration panel here because the window did
            // not exist yet when Menus wired the other panels.
            Set(editorGo.GetComponent<PanelActivationHandler>(), "registrationPanel", registrationWindow);

            // The store lists a single product id.
            Set(store, "productIDs", new[] { "annual_subscription" });
            Set(store, "itemInfoPrefab", storeItem);
            Set(store, "closeButton", closeStoreButton);
            Set(store, "storeButton", storeButton);
            // The store window is the holder's parent, which is the Shopping Panel built in Menus.
            Set(store, "storeWindow", storeContent.transform.parent.gameObject);
            Set(store, "productRegistrationHandler", registration);
            Set(store, "editorUIControl", editor);
            Set(store, "storeContent", storeContent);
        }

        /// <summary>
        /// Adds the controllers that need little or no wiring, then the platform and screen-size
        /// helpers and the debug overlays. It relies on leftPanel, rightToggle, leftToggle,
        /// speedIndicator, the navigation buttons and the canvas's Background child, which the
        /// other builders create.
        /// </summary>
        void Diagnostics()
        {
            Ctl<AnalyticsAgreement>("Analytics Agreement");
            Set(Ctl<ModalPanelLog>("Modal Panel Log"), "iconImage", blankSprite);
            Ctl<ModalPanelQueueTest>("Modal Panel Queue Test");
            Ctl<PlayerLogBackerUpper>("Player Log Backer Upper");
            Set(Ctl<DebugLogMessager>("Debug Log Messager"), "mode", "Start");
            Ctl<PlatformInfoTest>("Platform Info Test");
            Ctl<CursorHider>("Cursor Hider");
            Ctl<AndroidForceAwake>("Android Force Awake");
            Set(Ctl<PlatformCanvasScaler>("Platform Canvas Scaler"), "mainCanvas", canvas);
            Ctl<PlatformUISetupHandler>("Platform UI Setup Handler");
            // The platform lists in this method hold Android only.
            Set(Ctl<PlatformDependentActivator>("Platform Dependent Activator"), "platforms", new[] { RuntimePlatform.Android });
            // The size-change mark icon placer receives imc, markButtons, vpc and placer directly
            // as fields.
            var placerOnResize = Ctl<OnScreenSizeChangeMarkIconPlacer>("Screen Size Mark Icon Placer");
            placerOnResize.intellimarkController = imc;
            placerOnResize.uiMarkButtonController = markButtons;
            placerOnResize.videoPanelController = vpc;
            placerOnResize.uiMarkSeekBarPlacer = placer;
            var version = Ctl<VersionInfo>("Version Info");
            // The version text sits in the left panel and is the only entry in the texts array.
            Set(version, "texts", new[] { Label("Version Text", leftPanel, "") });
            Set(Add<SetUiColor>(canvasRoot.Find("Background").gameObject), "image", canvasRoot.Find("Background").GetComponent<Image>());
            // The speed indicator's text setter targets the speed indicator itself.
            Set(Add<UiTextSetter>(speedIndicator.gameObject), "text", speedIndicator);
            foreach (Button b in new[] { nextButton, previousButton })
            {
                // Next and previous each get a monitor that watches the button together with the
                // button's own Image.
                var monitor = Add<UiImageInteractableMonitor>(b.gameObject);
                Set(monitor, "selectable", b);
                Set(monitor, "target", b.GetComponent<Image>());
            }
            // The right toggle gets EventListenerPlatformSpecific and the left toggle
            // OnPointerEnterPlatformSpecific, both limited to Android.
            Set(Add<EventListenerPlatformSpecific>(rightToggle.gameObject), "platforms", new[] { RuntimePlatform.Android });
            Set(Add<OnPointerEnterPlatformSpecific>(leftToggle.gameObject), "platforms", new[] { RuntimePlatform.Android });

            // Debug overlays stay off until their toggle is switched on.
            var debug = Ui<IntellimarkControllerDebug>("Marks Debug Overlay", canvasRoot);
            Set(debug, "intellimarkController", imc);
            Set(debug, "videoPanelController", vpc);
            Set(debug, "text", Label("Marks Debug Text", debug.transform, ""));
            Off(debug.gameObject);
            // The toggle starts off to match the hidden overlay and switches the overlay's object
            // on and off directly.
            Tog("Marks Debug Toggle", canvasRoot, false, debug.gameObject.SetActive);
            // The same overlay without a text draws itself through OnGUI.
            var guiDebug = Ctl<IntellimarkControllerDebug>("Marks Debug GUI Overlay");
            Set(guiDebug, "intellimarkController", imc);
            Set(guiDebug, "videoPanelController", vpc);
            Off(guiDebug.gameObject);
            Tog("Marks Debug GUI Toggle", canvasRoot, false, guiDebug.gameObject.SetActive);
            // The last testing controller also starts hidden, behind a toggle that starts off.
            var twitch = Ctl<TwitchAPI.TwitchTesting>("Twitch Testing");
            Off(twitch.gameObject);
            Tog("Twitch Testing Toggle", canvasRoot, false, twitch.gameObject.SetActive);
        }

        /// <summary>
        /// Creates one FileBrowserHandler under the given name, with its window and filter labels,
        /// accepted extensions and browser type. Every handler shares localAddress.to, so Menus
        /// must have built the local address container first.
        /// </summary>
        FileBrowserHandler Browser(string name, string label, string filter, string[] extensions, string type)
        {
            var fb = Ctl<FileBrowserHandler>(name);
            Set(fb, "windowLabel", label);
            Set(fb, "filterLabel", filter);
            Set(fb, "validExtensions", extensions);
            Set(fb, "browserType", type);
            Set(fb, "localAddressInput", localAddress.to);
            return fb;
        }

        /// <summary>
        /// Connects the controllers to one another and to the parts built so far, so it must run
        /// after Menus, Dialogs and Screens. It creates the shared file browser window, the five
        /// browser handlers, the scrub display and the audio image. It then sets the fields and
        /// events of vpc, playlist, imc, both info button controllers, the URL handler, editor and
        /// demo.
        /// </summary>
        void Wire()
        {
            // One file browser window is shared. It starts hidden, and the handlers below are
            // separate controllers.
            var fbw = Ui<uFileBrowser.FileBrowser>("File Browser", canvasRoot, typeof(Image));
            fbw.m_NameInput = Field("File Name Input", fbw.transform);
            fbw.m_FileTypeDropDpwn = Drop("File Type Dropdown", fbw.transform);
            Btn("UpButton", fbw.transform, "Up", fbw.GoUpOneDirectory);
            Btn("Submit Button", fbw.transform, "OK", fbw.SubmitName);
            Btn("Cancel File Button", fbw.transform, "Cancel", fbw.Cancel);
            Off(fbw.gameObject);
            // Each browser's OnFileSelected goes to whatever uses the chosen path: local video,
            // music, loading or saving, and the save browser picks a Folder. The not-found browser
            // gets no listener here and is handed to imc instead.
            localBrowser = Browser("Local Video File Browser", "Load Video", "Video Files", VideoExtensions, "File");
            localBrowser.OnFileSelected.AddListener(localBrowser.SetLocalVideoFilePath);
            musicBrowser = Browser("Music File Browser", "Load Music", "Audio Files", AudioExtensions, "File");
            musicBrowser.OnFileSelected.AddListener(playlist.SetMusic);
            loadBrowser = Browser("Load Intellimark File Browser", "Open Intellimark", "Intellimark Files", new[] { "imk" }, "File");
            loadBrowser.OnFileSelected.AddListener(imc.LoadIntellimark);
            saveBrowser = Browser("Save Intellimark File Browser", "Save Intellimark", "Intellimark Files", new[] { "imk" }, "Folder");
            saveBrowser.OnFileSelected.AddListener(imc.SaveIntellimark);
            notFoundBrowser = Browser("Video Not Found File Browser", "Find Video", "Video Files", VideoExtensions, "File");

            var scrub = Ui<Image>("Scrub Time Display", canvasRoot);
            var audioImage = Ui<RawImage>("Audio File Image", videoContainer);
            Off(audioImage.gameObject);
            vpc.videoPanels = panels;
            Set(vpc, "intellimarkButtons", markButtonsBar);
            // With no video these start as DefineMaxLengthVideoHandler leaves them.
            foreach (Selectable s in markButtonsBar.Concat(new Selectable[] { seek, addMusicButton })) s.interactable = false;
            Set(vpc, "soundtrackAddMusicButton", addMusicButton);
            Set(vpc, "videoInfoButtonController", videoButtons);
            Set(vpc, "playlistController", playlist);
            ((UnityEvent)Get(vpc, "onFirstVideoSelected")).AddListener(() => nextButton.interactable = previousButton.interactable = false);
            ((UnityEvent)Get(vpc, "onSecondVideoSelected")).AddListener(() => nextButton.interactable = previousButton.interactable = true);
            ((UnityEvent)Get(vpc, "onNoVideosLoaded")).AddListener(editor.ShowSelectVideoPanel);
            ((UnityEvent)Get(vpc, "onFirstVideoSelected")).AddListener(() => mirrorVideoInfo.GetComponent<Button>().interactable = true);
            ((UnityEvent)Get(vpc, "onNoVideosLoaded")).AddListener(() => mirrorVideoInfo.GetComponent<Button>().interactable = false);
            Set(vpc, "playPauseToggle", playPause);
            Set(vpc, "loadingIcon", loadingIcon);
            Set(vpc, "scrubTimeDisplay", scrub);
            // The scrub display's text is a child of the scrub image.
            Set(vpc, "scrubTimeDisplayText", Label("Scrub Time Display Text", scrub.transform, ""));
            Set(vpc, "mainCanvas", canvas);
            Set(vpc, "videoPanel1", panels[0].displayUGui.gameObject);
            Set(vpc, "nextVideoButton", nextButton);
            Set(vpc, "previousVideoButton", previousButton);
            Set(vpc, "addVideoApplyButton", applyButton);
            // vpc receives both address containers, with the local one first.
            Set(vpc, "addressContainers", new[] { localAddress, urlAddress });
            Set(vpc, "urlPlaylistEntryHandler", urlHandler);
            Set(vpc, "editorUIControl", editor);
            Set(vpc, "intellimarkController", imc);
            Set(vpc, "audioFileImage", audioImage);
            Set(vpc, "uiConfirmDialoguePanel", confirm.gameObject);
            Set(vpc, "seekSlider", seek);
            Set(vpc, "videoTimeCounter", counter);
            // Panel 0's handler serves as the max-length handler; it is the same first panel whose
            // mask and display the other builders use.
            vpc.maxLengthVideoPanelHandler = panels[0].videoPanelHandler;
            // Every video that is set adds a button to the video list, and every music that is set
            // adds one to the music list.
            vpc.onVideoSet.AddListener(videoButtons.AddButton);

            Set(playlist, "videoPanelController", vpc);
            Set(playlist, "playlistHandler", musicPlayer);
            Set(playlist, "fileDurationChecker", durationChecker);
            Set(playlist, "audioSlider", audioSlider);
            playlist.onMusicSet.AddListener(musicButtons.AddButton);

            Set(imc, "videoPanelController", vpc);
            Set(imc, "uiConfirmDialogue", confirm);
            Set(imc, "videoNotFoundFileBrowser", notFoundBrowser);
            Set(imc, "saveIntellimarkFileBrowser", saveBrowser);
            Set(imc, "markPlacer", placer);
            Set(imc, "playPauseToggle", playPause);
            Set(imc, "intellimarkInfoButtonController", markButtons);
            Set(imc, "videoInfoButtonController", videoButtons);
            ((UnityEvent)Get(imc, "onMarkAddStart")).AddListener(imc.DisableVideoInfoButtons);
            ((UnityEvent)Get(imc, "onMarkAddEnd")).AddListener(imc.EnableVideoInfoButtons);
            // imc receives the modal's message text and the modal object, and the crop border as
            // an Image.
            Set(imc, "modalPanelText", modal.MessageText);
            Set(imc, "zoomCropAreaBorder", cropArea.GetComponent<Image>());
            Set(imc, "cropAndZoomHandler", cropHandler);
            Set(imc, "audioPlaylistTab", audioTab);
            Set(imc, "editorUIControl", editor);
            Set(imc, "modalPanel", modal.gameObject);
            Set(imc, "productRegistrationHandler", registration);
            Set(imc, "urlPlaylistEntryHandler", urlHandler);
            Set(imc, "videoPanelCancelButton", cancelButton);
            Set(imc, "videoPanelApplyButton", applyButton);
            Set(imc, "playlistVideosContainer", videoListContent);
            Set(imc, "annotationText", annotationText);
            Set(imc, "playlistController", playlist);

            // Both list controllers get the same wiring, and each gets its own new 256 by 64
            // waveform texture. The activators and drag handlers are wired on the list item
            // template itself.
            foreach (VideoInfoButtonController vibc in new[] { videoButtons, musicButtons })
            {
                Set(vibc, "videoPanelController", vpc);
                Set(vibc, "playlistController", playlist);
                Set(vibc, "intellimarkController", imc);
                Set(vibc, "intellimarkInfoButtonController", markButtons);
                Set(vibc, "waveformImage", new Texture2D(256, 64) { name = "Waveform" });
                Set(vibc, "mirrorMimicVideoInfoButton", mirrorVideoInfo.GetComponent<Button>());
                Set(vibc, "mirrorMimicWebcamInfoButton", webcamInfo.GetComponent<Button>());
                Set(vibc, "mirrorMimicFunctionActivator", mirror);
                Set(vibc, "incrementButtonTextHandler", incrementText);
                foreach (var activator in vibc.listItemPrefab.GetComponents<InfoButtonOptionsPanelActivator>())
                {
                    Set(activator, "videoInfoButtonsPanel", videoInfoPanel);
                    Set(activator, "markInfoButtonsPanel", markInfoPanel);
                    Set(activator, "eventSystem", eventSystem);
                    Set(activator, "mirrorMimicFunctionActivator", mirror.gameObject);
                }
                // Drag gives each handler the shared controllers, both toggles, the click areas
                // and the canvas.
                foreach (var dnd in vibc.listItemPrefab.GetComponents<DragAndDropHandler>()) Drag(dnd);
            }
            (Get(videoButtons, "onVideoRemoved") as UnityEvent<int>).AddListener(vpc.RemoveVideo);
            (Get(musicButtons, "onVideoRemoved") as UnityEvent<int>).AddListener(playlist.RemoveMusicPlaylistEntry);
            // Each video panel's display also carries a DragAndDropHandler and is wired the same
            // way.
            foreach (VideoPanel p in panels) Drag(p.displayUGui.GetComponent<DragAndDropHandler>());

            // The URL handler uses the same URL field and panel that the Web button reveals.
            Set(urlHandler, "urlInputField", urlAddress.to);
            Set(urlHandler, "urlInputPanel", urlAddress.gameObject);
            Set(urlHandler, "videoPanelController", vpc);
            // The URL handler tests addresses on its own VideoPanel wrapping urlTestPlayer, apart
            // from the panels array.
            Set(urlHandler, "testVideoPanel", new VideoPanel { videoPanelHandler = urlTestPlayer });
            Set(urlHandler, "webVideoButton", webVideoButton);
            Set(urlHandler, "editorUIControl", editor);

            Set(editor, "markConfirmationPanel", confirm.gameObject);
            // The animator is the one on the editor object from Menus.
            editor.uiAnimator = editorGo.GetComponent<Animator>();
            Set(editor, "sideButtons", sideButtons);
            // editor's fullscreen handler is the Holo one, while demo below gets the other
            // handler.
            Set(editor, "fullscreenHandler", holo);
            Set(editor, "incrementButtonTextHandler", incrementText);

            Set(demo, "fullscreenHandler", fullscreen);
            // The demo plays through the first panel's media player.
            Set(demo, "mediaPlayer", panels[0].videoPanelHandler.mediaPlayer);
            Set(demo, "vpc", vpc);
            Set(demo, "editorUIControl", editor);
            Set(demo, "playPauseToggle", playPause);
            Set(demo, "exitTutorialButton", exitTutorial);
            Set(demo, "intellimarkController", imc);
            Set(demo, "videoInfoButtonController", videoButtons);
        }

        /// <summary>
        /// Wires one DragAndDropHandler with the shared controllers, both panel toggles, the two
        /// click areas and the canvas. The hover area is looked up by name under the canvas, so
        /// Dialogs must have created it, or .gameObject fails on null.
        /// </summary>
        void Drag(DragAndDropHandler dnd)
        {
            Set(dnd, "videoPanelController", vpc);
            Set(dnd, "setUpWizardHandler", wizard);
            Set(dnd, "rightPanelToggle", rightToggle);
            Set(dnd, "leftPanelToggle", leftToggle);
            Set(dnd, "clickToShowPlaybackControls", fadeControls.GetComponent<Button>());
            // The handler receives the Button found on the playback controls object.
            Set(dnd, "playbackControls", playbackControls.GetComponent<Button>());
            Set(dnd, "hoverToShowPlaybackControls", canvasRoot.Find("Hover To Show Playback Controls").gameObject);
            Set(dnd, "mainCanvas", canvas);
        }
    }
}
