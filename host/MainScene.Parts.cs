// The main scene's objects: the controllers, the video screens, the playback bar and the lists.
using System;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MainScene
{
    partial class Parts
    {
        /// <summary>
        /// A 2x2 texture created at runtime; blankSprite covers all of it with a centred pivot and
        /// is the icon given to every generated mark icon in Playback.
        /// </summary>
        Texture2D blank;
        Sprite blankSprite;
        Canvas canvas;
        EventSystem eventSystem;
        /// <summary>
        /// Every object made by Ctl is parented under ctl, so Controllers must assign it before its
        /// first Ctl call.
        /// </summary>
        Transform canvasRoot, ctl;

        VideoPanelController vpc;
        PlaylistController playlist;
        IntellimarkController imc;
        VideoInfoButtonController videoButtons, musicButtons;
        UiIntellimarkInfoButtonController markButtons;
        UiMarkSeekBarPlacer placer;
        MarkIconContainer icons;
        URLPlaylistEntryHandler urlHandler;
        SetUpWizardHandler wizard;
        WebCamDisplay webCamDisplay;
        MirrorMimicFunctionActivator mirror;
        ProductRegistrationHandler registration;
        VideoHOPStoreHandler store;
        VersionChecker versionChecker;
        DemoVideoHandler demo;
        ShareIntellimarkController share;
        SetAllInactiveWithTag closeOptions;
        EditorUIControl editor;
        FullScreenHandler_MM fullscreen;
        FullScreenHandler_Holo holo;
        FullscreenControlsFadeController fadeControls;
        UiFadeController controlsFade;
        IncrementButtonTextHandler incrementText;
        WatermarkController watermark;
        CropAndZoomHandler cropHandler;
        IntellimarkConfirmDialogue confirm;
        VideoAlignmentTool alignment;
        FileBrowserHandler localBrowser, musicBrowser, loadBrowser, saveBrowser, notFoundBrowser;
        VideoPanelHandler musicPlayer, durationChecker, urlTestPlayer;

        /// <summary>
        /// One entry per screen built in Video, in creation order; ListItem reads panels[1] and the
        /// crop handlers read panels[0], so Video must run before both.
        /// </summary>
        VideoPanel[] panels = new VideoPanel[4];
        Text[] typeTags = new Text[4];
        GameObject panelContainer, cropArea, bottomPanel, playbackControls, sliderContainer, markerBar, markerPanel, fullscreenContainer;
        GameObject videoListContent, videoInfoPanel, musicInfoPanel, markInfoPanel, annotationText;
        RectTransform videoContainer, rightPanel, leftPanel;
        Toggle playPause;
        Slider seek, audioSlider;
        Text counter, speedIndicator;
        Button fullscreenButton, nextButton, previousButton, stopButton, audioTab, addMusicButton, exitTutorial, rightToggle, leftToggle;
        Button[] markButtonsBar, sideButtons;
        Image loadingIcon;

        /// <summary>
        /// Builds the whole scene in a fixed order: the camera, event system and canvas first, then
        /// the parts that use them. Controllers has to come before the rest because later steps
        /// hook UI events straight to vpc, imc, placer, icons and closeOptions, and those fields
        /// are null until it runs. Video has to come before Lists, and Playback before Lists,
        /// because ListItem reads panels and incrementText.
        /// </summary>
        public void Build()
        {
            blank = new Texture2D(2, 2);
            blankSprite = Sprite.Create(blank, new UnityEngine.Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            // The "MainCamera" tag is what Unity's Camera.main looks up, so without it that lookup
            // finds no camera.
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            // Unity UI only receives clicks, drags and scrolls when an EventSystem with an input
            // module exists, so every pointer listener added later depends on this object.
            eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule)).GetComponent<EventSystem>();
            canvas = Ui<Canvas>("Main Canvas", null, typeof(CanvasScaler));
            canvasRoot = canvas.transform;
            // Every hard-coded size below assumes this 1920x1080 canvas. For example, the 1420x968
            // screens are the canvas size minus Video's 250 and 56 offsets on each side.
            Size(canvas, 1920, 1080);
            Controllers();
            Video();
            Playback();
            Lists();
            Menus();
            Dialogs();
            Screens();
            Network();
            Diagnostics();
            Wire();
        }

        /// <summary>
        /// Creates a new GameObject under ctl. Passing false keeps local values instead of world
        /// ones, and the requested component is added and returned.
        /// </summary>
        T Ctl<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(ctl, false);
            return Add<T>(go);
        }

        /// <summary>
        /// Builds a VideoPanelHandler and puts a MediaPlayer on the same object as its player. No
        /// display is attached, so these players are never drawn on screen.
        /// </summary>
        VideoPanelHandler Player(string name)
        {
            var vph = Ctl<VideoPanelHandler>(name);
            vph.mediaPlayer = Add<MediaPlayer>(vph.gameObject);
            return vph;
        }

        void Controllers()
        {
            ctl = new GameObject("Controllers").transform;
            vpc = Ctl<VideoPanelController>("Video Panel Controller");
            playlist = Ctl<PlaylistController>("Playlist Controller");
            imc = Ctl<IntellimarkController>("Intellimark Controller");
            videoButtons = Ctl<VideoInfoButtonController>("Video Info Button Controller");
            musicButtons = Ctl<VideoInfoButtonController>("Music Info Button Controller");
            markButtons = Ctl<UiIntellimarkInfoButtonController>("Mark Info Button Controller");
            placer = Ctl<UiMarkSeekBarPlacer>("Mark Seek Bar Placer");
            icons = Ctl<MarkIconContainer>("Mark Icons");
            urlHandler = Ctl<URLPlaylistEntryHandler>("URL Playlist Entry Handler");
            wizard = Ctl<SetUpWizardHandler>("Set Up Wizard Handler");
            webCamDisplay = Ctl<WebCamDisplay>("Web Cam Display");
            mirror = Ctl<MirrorMimicFunctionActivator>("Mirror Mimic Function Activator");
            registration = Ctl<ProductRegistrationHandler>("Product Registration Handler");
            store = Ctl<VideoHOPStoreHandler>("Store Handler");
            versionChecker = Ctl<VersionChecker>("Version Checker");
            demo = Ctl<DemoVideoHandler>("Demo Video Handler");
            share = Ctl<ShareIntellimarkController>("Share Intellimark Controller");
            closeOptions = Ctl<SetAllInactiveWithTag>("Close Options Panels");
            // This tag is the same one ListItem gives each options panel, so the Close Options
            // buttons reach those panels through this handler.
            closeOptions.tags = new[] { "Options Panel" };
            // No reference is kept to this component. It is only created so that it exists in the
            // scene.
            Ctl<WWWFileUploadHandler>("WWW File Upload Handler");
            musicPlayer = Player("Music Player");
            durationChecker = Player("Duration Checker");
            urlTestPlayer = Player("URL Test Player");
        }

        // The screens: four masks with a screen each; one is shown until the set-up wizard asks for more.
        void Video()
        {
            Ui<Image>("Background", canvasRoot);
            // Stretched (1420x968 on a 1920x1080 screen), so FullScreenHandler_MM's fullscreen offsets of 2 past each edge fill the screen.
            videoContainer = Stretch(Ui("Video Container", canvasRoot).transform);
            videoContainer.offsetMin = new Vector2(250, 56);
            videoContainer.offsetMax = new Vector2(-250, -56);
            // A VerticalLayoutGroup arranges its active children. With only the first mask active,
            // the first screen fills the container on its own.
            panelContainer = Ui("Video Panel Container", videoContainer, typeof(VerticalLayoutGroup));
            Stretch(panelContainer.transform);
            // One texture is shared by all four displays as their default texture.
            var defaultTexture = new Texture2D(16, 9) { name = "Default Video Texture" };
            for (int i = 0; i < 4; i++)
            {
                GameObject mask = Ui("Video Panel " + (i + 1), panelContainer.transform, typeof(Image), typeof(Mask));
                Size(mask.transform, 1420, 968);
                // The MediaPlayer, display, transparency, handler and drag components all sit on
                // one object, so each GetComponent call below finds the copy that belongs to this
                // screen.
                GameObject screen = Ui("Video Screen " + (i + 1), mask.transform, typeof(CanvasGroup), typeof(MediaPlayer), typeof(DisplayUGUI),
                    typeof(VideoScreenTransparency), typeof(VideoPanelHandler), typeof(DragAndDropHandler));
                Stretch(screen.transform);
                var display = screen.GetComponent<DisplayUGUI>();
                display._mediaPlayer = screen.GetComponent<MediaPlayer>();
                display._defaultTexture = defaultTexture;
                screen.GetComponent<VideoScreenTransparency>().display = display;
                // The display and the handler are given the same MediaPlayer, so what the handler
                // controls is what this screen shows.
                screen.GetComponent<VideoPanelHandler>().mediaPlayer = display._mediaPlayer;
                // Each screen gets an empty type label, saved by index so typeTags[i] matches
                // panels[i].
                typeTags[i] = Label("Video Type Tag " + (i + 1), screen.transform, "");
                panels[i] = new VideoPanel
                {
                    videoPanelHandler = screen.GetComponent<VideoPanelHandler>(),
                    videoScreenTransparency = screen.GetComponent<VideoScreenTransparency>(),
                    displayUGui = display,
                    maskRect = Rect(mask),
                };
                // Screens use the Screen drag methods. List entries use the VideoInfo methods on
                // the same component type.
                var dnd = screen.GetComponent<DragAndDropHandler>();
                dnd.onBeginDrag.AddListener(dnd.BeginScreenDrag);
                dnd.onDrag.AddListener(dnd.DragScreen);
                dnd.onEndDrag.AddListener(dnd.DropScreen);
                if (i > 0) Off(mask);
            }

            // The crop area with its grid, eight handles (each drags its own edges) and the move on the area itself.
            cropArea = Off(Ui("Zoom Mark Crop Area", panelContainer.transform, typeof(Image), typeof(CropAndZoomHandler)));
            Stretch(cropArea.transform);
            foreach (string line in new[] { "Top Horizontal Grid Line", "Bottom Horizontal Grid Line", "Left Vertical Grid Line", "Right Vertical Grid Line" })
                Ui<Image>(line, cropArea.transform);
            // Five plain 32x32 textures. One array is shared by all nine crop handlers.
            var cursors = Enumerable.Range(0, 5).Select(i => new Texture2D(32, 32)).ToArray();
            cropHandler = cropArea.GetComponent<CropAndZoomHandler>();
            // The eight handles are created lazily while the foreach enumerates them. The area's
            // own handler is appended last, so nine handlers receive the settings below.
            foreach (var handler in new[] { "NW Corner", "NE Corner", "SW Corner", "SE Corner", "North Side", "South Side", "West Side", "East Side" }
                .Select(n => Ui(n, cropArea.transform, typeof(Image), typeof(CropAndZoomHandler)))
                .Select(h => { Ui<Image>("Icon", h.transform); return h.GetComponent<CropAndZoomHandler>(); })
                .Append(cropHandler))
            {
                Set(handler, "cropAreaBorder", cropArea);
                Set(handler, "pointerTextures", cursors);
                // Every handler is tied to the first screen's mask only.
                Set(handler, "videoPanelMask", panels[0].maskRect.gameObject);
                // The cast gives both branches of the conditional one delegate type. The area
                // itself moves the crop area, and every handle resizes it.
                handler.onDrag.AddListener(handler == cropHandler ? (UnityEngine.Events.UnityAction<PointerEventData>)handler.PositionCropArea : handler.SizeCropArea);
                handler.onPointerEnter.AddListener(handler.SetPointerType);
                // Each loop pass has its own handler variable, so each exit lambda resets the
                // pointer of the handler that registered it.
                handler.onPointerExit.AddListener(e => handler.ResetPointer());
            }
        }

        // The bar under the screens: seek slider and counter, fullscreen, playback controls, marker bar, mark buttons.
        void Playback()
        {
            bottomPanel = Ui("Bottom Panel", canvasRoot);
            Size(bottomPanel.transform, 1620, 100);
            sliderContainer = Ui("Video Slider Container", bottomPanel.transform);
            Size(sliderContainer.transform, 1500, 40);
            // The seek slider sends its value changes to vpc.SeekAll.
            seek = Sld("Seek Slider", sliderContainer.transform, 0, 0, 0, vpc.SeekAll);
            Size(seek, 1500, 20);
            // Pressing the slider records the play state before a drag starts, so the state can be
            // restored when the drag ends.
            Trigger(seek.gameObject, EventTriggerType.PointerDown, e => vpc.SavePlayState());
            // On release the saved state is restored first, then DefineMediaPlayerVideoPlaying
            // runs.
            Trigger(seek.gameObject, EventTriggerType.PointerUp, e => { vpc.RestorePlayState(); vpc.DefineMediaPlayerVideoPlaying(); });
            // The placeholder text shows the counter's format: current time / total time, each as
            // minutes:seconds.hundredths.
            counter = Label("Video Time Counter", Ui("Time Counter Container", sliderContainer.transform).transform, "00:00.00 / 00:00.00");
            Size(counter.transform.parent, 250, 40);

            // No label and no click action are given here, and the button starts showing the
            // fullscreen icon.
            fullscreenButton = Btn("Fullscreen Button", bottomPanel.transform, null);
            Size(fullscreenButton, 120, 60);
            GameObject fullscreenIcon = Ui<Image>("Fullscreen Icon", fullscreenButton.transform).gameObject;
            GameObject windowedIcon = Off(Ui<Image>("Windowed Icon", fullscreenButton.transform).gameObject);

            playbackControls = Ui("Playback Controls", bottomPanel.transform, typeof(Image), typeof(Button), typeof(CanvasGroup), typeof(IncrementButtonTextHandler));
            incrementText = playbackControls.GetComponent<IncrementButtonTextHandler>();
            Transform pc = playbackControls.transform;
            // The toggle starts off, which means paused. Its off state pairs with the Play image
            // below.
            playPause = Tog("Play Pause Toggle", pc, false);
            Size(playPause, 60, 60);
            // The toggle's value goes to ToggleHandler.SetPlayState. Its onToggleOn and
            // onToggleOff events are private fields, read through Get, which throws if they are
            // missing and fails the cast if they are not UnityEvents.
            var playState = Add<ToggleHandler>(playPause.gameObject);
            playPause.onValueChanged.AddListener(playState.SetPlayState);
            ((UnityEngine.Events.UnityEvent)Get(playState, "onToggleOn")).AddListener(vpc.PlayAll);
            ((UnityEngine.Events.UnityEvent)Get(playState, "onToggleOff")).AddListener(vpc.PauseAll);
            // offImage is the Play image and onImage is the Pause image, so while playing (isOn
            // true) the button offers Pause.
            var switcher = Add<UiToggleSpriteSwitcher>(playPause.gameObject);
            Set(switcher, "offImage", Ui<Image>("Play Image", playPause.transform));
            Set(switcher, "onImage", Ui<Image>("Pause Image", playPause.transform));
            // Setting isOn to false fires the toggle's onValueChanged when it was on, so the
            // toggle's own handling runs before StopAll.
            stopButton = Btn("Stop Button", pc, null, () => playPause.isOn = false, vpc.StopAll);
            previousButton = Btn("Previous Video Button", pc, null, vpc.PreviousVideo);
            nextButton = Btn("Next Video Button", pc, null, vpc.NextVideo);
            Button back = Btn("Increment Backward Button", pc, "-1", vpc.IncrementBackward);
            Button forward = Btn("Increment Forward Button", pc, "+1", vpc.IncrementForward);
            // Both step buttons get the same set of scrub handlers. Only the direction of the held
            // action differs.
            foreach (Button b in new[] { back, forward })
            {
                var scrub = Add<IncrementalScrubHandler>(b.gameObject);
                Set(scrub, "videoPanelController", vpc);
                // The hold action is declared inside the loop body, so each button's pointer-down
                // lambda keeps its own direction: +1 goes forward and -1 goes backward.
                UnityEngine.Events.UnityAction hold = b == forward ? (UnityEngine.Events.UnityAction)scrub.StartContinuousIncrementForward : scrub.StartContinuousIncrementBackward;
                scrub.onPointerDown.AddListener(e => hold());
                scrub.onPointerUp.AddListener(e => scrub.StopContinuousIncrement());
                scrub.onScroll.AddListener(scrub.IncrementScroll);
            }
            // The handler is given the Text children showing "-1" and "+1".
            Set(incrementText, "incrementBackwardText", back.GetComponentInChildren<Text>());
            Set(incrementText, "incrementForwardText", forward.GetComponentInChildren<Text>());
            Btn("Rewind Button", pc, null, vpc.ToggleRewind);
            Btn("Fast Forward Button", pc, null, vpc.ToggleFastForward);

            // Child 1 of the marker bar holds the icons (FullScreenHandler_MM); the template has its label at child 1.
            // The bar spans its parent but for the fullscreen button's width at the right, as FullScreenHandler_MM sets it (1500 of 1620).
            markerBar = Ui("Marker Bar", bottomPanel.transform);
            RectTransform bar = Rect(markerBar);
            // The bar is anchored across the full width at mid-height. Its offsets make it 40 high
            // (-20 to 20) and stop it 120 short of the right edge, which is the fullscreen
            // button's 120 width. For example, 1620 - 120 = 1500, the width of the icon container.
            bar.anchorMin = new Vector2(0, 0.5f);
            bar.anchorMax = new Vector2(1, 0.5f);
            bar.offsetMin = new Vector2(0, -20);
            bar.offsetMax = new Vector2(-120, 20);
            Ui<Image>("Marker Bar Background", markerBar.transform);
            // Created after the background, so it is the bar's second child, at index 1.
            GameObject iconContainer = Ui("Mark Icon Container", markerBar.transform);
            Size(iconContainer.transform, 1500, 40);
            // Within the template, the line is created first and the label second, so they sit at
            // indexes 0 and 1.
            RectTransform iconTemplate = Rect(Ui<Image>("Mark Icon Template", iconContainer.transform));
            Size(iconTemplate, 30, 30);
            Ui<Image>("Mark Icon Line", iconTemplate);
            Label("Mark Icon Label", iconTemplate, "");
            // The placer measures positions against the seek slider's rectangle and copies icons
            // from this template.
            Set(placer, "sliderArea", Rect(seek));
            Set(placer, "markIconTemplate", iconTemplate);
            Set(placer, "icons", icons);
            // One MarkIcon is made for every pair of a MarkType value and a SideType value, so the
            // count is the product of the two enum sizes. For example, Loop with Start gives the
            // name "Loop Start", the format "{0}x" and a left offset, while Loop with Right gives
            // an empty format and a right offset. Every other side is centred.
            Set(icons, "markIcons", Enum.GetValues(typeof(MarkType)).Cast<MarkType>().SelectMany(type =>
                Enum.GetValues(typeof(MarkIcon.SideType)).Cast<MarkIcon.SideType>().Select(side => new MarkIcon
                {
                    name = type + " " + side,
                    icon = blankSprite,
                    labelFormat = LabelFormat(type, side),
                    markType = type,
                    position = side,
                    offset = side == MarkIcon.SideType.Start ? MarkIcon.OffsetType.left : side == MarkIcon.SideType.Right ? MarkIcon.OffsetType.right : MarkIcon.OffsetType.center,
                })).ToArray());

            markerPanel = Ui("Marker And Timestamp Panel", canvasRoot);
            // The four mark buttons each start a different kind of mark on imc.
            markButtonsBar = new[]
            {
                Btn("Jump Mark Button", markerPanel.transform, "Jump", imc.StartJumpForward),
                Btn("Speed Mark Button", markerPanel.transform, "Speed", imc.StartSpeedMark),
                Btn("Zoom Mark Button", markerPanel.transform, "Zoom", imc.StartZoom),
                Btn("Loop Mark Button", markerPanel.transform, "Loop", imc.StartLoopMark),
            };
            speedIndicator = Label("Speed Indicator", markerPanel.transform, "1x");
            // The position toggle is added to the indicator itself and given a reference to it.
            Set(Add<SpeedIndicatorPositionToggle>(speedIndicator.gameObject), "speedIndicator", speedIndicator);
            annotationText = Label("Annotation Text", Off(Ui("Annotation Display", canvasRoot)).transform, "").gameObject;
            loadingIcon = Ui<Image>("Loading Icon", canvasRoot, typeof(LoadingIconAnimator));
            Set(loadingIcon.GetComponent<LoadingIconAnimator>(), "loadingIcon", loadingIcon);
            // The animator gets its image reference first, and only then is the icon switched off.
            Off(loadingIcon.gameObject);
        }

        // The label each kind of icon shows for the value it is placed with (UiMarkSeekBarPlacer.SetMarkLabel).
        static string LabelFormat(MarkType type, MarkIcon.SideType side)
        {
            // Right-side icons never show a label, whatever the type.
            if (side == MarkIcon.SideType.Right) return "";
            // Formats use string.Format placeholders. For example, "{0}x" with a value of 2 gives
            // "2x". Types not listed fall to the default and show nothing.
            switch (type)
            {
                case MarkType.SimpleZoom: return "{0}x";
                case MarkType.VariableZoom: return "{0}x";
                case MarkType.ZoomToDefault: return "Custom"; // its value is -1 (no number); FinishZoom labels it "Custom" too
                case MarkType.Loop: return "{0}x";
                default: return "";
            }
        }

        static object Get(object component, string field)
        {
            // Type.GetField does not return private fields declared on a base class, so the loop
            // walks up the hierarchy until a type declares the field.
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, All);
                if (f != null) return f.GetValue(component);
            }
            // Reaching this line means no type in the chain has the field, so a bad field name
            // fails here at build time.
            throw new MissingFieldException(component.GetType().Name, field);
        }

        // The side lists: videos, music and marks, each with its inactive template first.
        void Lists()
        {
            rightPanel = Rect(Ui("Right Panel", canvasRoot));
            // The panel is moved 500 to the right of the canvas centre.
            rightPanel.anchoredPosition = new Vector2(500, 0);
            Btn("Video Playlist Tab", rightPanel, "Videos");
            audioTab = Btn("Audio Playlist Tab", rightPanel, "Music");
            videoInfoPanel = Ui("Video Info Buttons Panel", rightPanel);
            videoListContent = Ui("Video Playlist Content", videoInfoPanel.transform);
            musicInfoPanel = Ui("Music Info Buttons Panel", rightPanel);
            GameObject musicContent = Ui("Music Playlist Content", musicInfoPanel.transform);
            audioSlider = Sld("Audio Slider", musicInfoPanel.transform, 0, 0, 0);
            // The lambda reads musicBrowser at click time, not now, so the field only needs a
            // value by the first click.
            addMusicButton = Btn("Add Music Button", musicInfoPanel.transform, "Add Music", () => musicBrowser.enabled = true);
            // The Btn result was not stored, so the tab is looked up by its exact name. Renaming
            // it in one place but not the other makes Find return null.
            Button videoTab = rightPanel.Find("Video Playlist Tab").GetComponent<Button>();
            // Each tab shows its own list and hides the other. The mark panel is not touched by
            // either tab.
            videoTab.onClick.AddListener(Show(videoInfoPanel, true));
            videoTab.onClick.AddListener(Show(musicInfoPanel, false));
            audioTab.onClick.AddListener(Show(musicInfoPanel, true));
            audioTab.onClick.AddListener(Show(videoInfoPanel, false));
            markInfoPanel = Ui("Mark Info Buttons Panel", rightPanel);
            GameObject markContent = Ui("Mark Info Buttons Content", markInfoPanel.transform);

            // Each controller gets its own template, built inside its own list's content. The flag
            // chooses between video and music reordering.
            videoButtons.listItemPrefab = ListItem("Video Playlist item", videoListContent.transform, videoButtons, false);
            musicButtons.listItemPrefab = ListItem("Music Info Button", musicContent.transform, musicButtons, true);

            // The mark entry template is built once here, switched off and handed to markButtons
            // as the prefab to copy.
            var mark = Ui<IntellimarkInfoButton>("Mark Info Button", markContent.transform, typeof(Image), typeof(Button));
            Set(mark, "iconImage", Ui<Image>("Mark Icon", mark.transform));
            Set(mark, "information", Label("Information", mark.transform, ""));
            Set(mark, "fileName", Label("File Name", mark.transform, ""));
            Set(mark, "removeButton", Btn("Remove Mark Button", mark.transform, "Remove"));
            Button edit = Btn("Edit Mark Button", mark.transform, "Edit");
            // The edit button passes the template's own GameObject as the argument to
            // imc.RemoveMarkInfoButtonAfterEdit.
            edit.onClick.AddListener(PersistentCall.On(edit.gameObject, imc, nameof(imc.RemoveMarkInfoButtonAfterEdit), mark.gameObject));
            Set(mark, "editButton", edit);
            // The template is switched off before it is handed over, so it never shows as an entry
            // itself.
            Off(mark.gameObject);
            Set(markButtons, "infoButtonPrefab", mark);
            Set(markButtons, "icons", icons);
            Set(markButtons, "vpc", vpc);
        }

        // A playlist entry: thumbnail, label, and an options panel (right click) with remove, order, rename and volume.
        VideoInfoListItem ListItem(string name, Transform parent, VideoInfoButtonController controller, bool music)
        {
            // All of an entry's behaviour components sit on the root object, so the GetComponent
            // calls below return this entry's own copies.
            GameObject go = Ui(name, parent, typeof(Image), typeof(Button), typeof(CanvasGroup), typeof(VideoInfoListItem), typeof(MediaPlayer),
                typeof(PlaylistOrderHandler), typeof(VideoInfoButtonRenameHandler), typeof(DragAndDropHandler), typeof(InfoButtonOptionsPanelActivator));
            Size(go.transform, 230, 75);
            var item = go.GetComponent<VideoInfoListItem>();
            Transform content = Ui("Content", go.transform).transform;
            item.thumbnail = Ui<RawImage>("Thumbnail", content);
            // Every entry's opacity slider drives the second screen's transparency, panels[1], and
            // the slider starts hidden at full opacity.
            Slider opacity = Sld("Opacity Slider", content, 0, 1, 1, panels[1].videoScreenTransparency.SetAlpha);
            Off(opacity.gameObject);
            item.fileNameText = Label("Label", go.transform, "");
            item.playingBackground = Off(Ui<Image>("Playing Background", go.transform).gameObject);
            item.pausedBackground = Ui<Image>("Paused Background", go.transform).gameObject;
            item.waveformGenerationIcon = Off(Ui<Image>("Waveform Generation Icon", go.transform).gameObject);
            GameObject options = Off(Ui("Options Panel", go.transform, typeof(Image)));
            // This tag must match the one given to closeOptions in Controllers, or Close will not
            // hide the panel.
            options.tag = "Options Panel";
            item.controlPanel = options;
            item.button = go.GetComponent<Button>();
            item.mediaPlayer = go.GetComponent<MediaPlayer>();
            item.activeColour = new Color(0.3f, 0.6f, 1f);
            item.selectedHighlighColor = new Color(0.4f, 0.7f, 1f);
            item.inactiveColour = Color.white;
            Transform o = options.transform;
            Btn("Remove Button", o, "Remove");
            var order = go.GetComponent<PlaylistOrderHandler>();
            Set(order, "videoPanelController", vpc);
            Set(order, "playlistController", playlist);
            // The music flag decides whether the reorder buttons act on the music playlist or the
            // video playlist.
            Btn("Move Up Button", o, "Up", music ? (UnityEngine.Events.UnityAction)order.MoveUpInMusicPlaylist : order.MoveUpInPlaylist);
            Btn("Move Down Button", o, "Down", music ? (UnityEngine.Events.UnityAction)order.MoveDownInMusicPlaylist : order.MoveDownInPlaylist);
            InputField nameField = Field("Name Field", o);
            Button rename = Btn("Rename Button", o, "Rename");
            // Rename passes the entry's name field to the controller's SetFocusToRenameInputPanel.
            rename.onClick.AddListener(PersistentCall.On(rename.gameObject, controller, nameof(controller.SetFocusToRenameInputPanel), nameField));
            var renamer = go.GetComponent<VideoInfoButtonRenameHandler>();
            Set(renamer, "videoInfoButtonText", item.fileNameText);
            Set(renamer, "inputFieldText", nameField.textComponent);
            Set(renamer, "incrementButtonTextHandler", incrementText);
            // The renamer has already been given the label it updates and the field's text
            // component, both belonging to this entry.
            nameField.onEndEdit.AddListener(EndEdit(renamer));
            // The volume slider runs from 0 to 1 and starts at 0.5, while the full-volume icon is
            // the one that starts visible.
            item.slider = Sld("Volume Slider", o, 0, 1, 0.5f);
            item.FullVolumeIcon = Ui<Image>("Full Volume Icon", o).gameObject;
            item.HalfVolumeIcon = Off(Ui<Image>("Half Volume Icon", o).gameObject);
            item.MuteIcon = Off(Ui<Image>("Mute Icon", o).gameObject);
            // Close hides the options panels through the shared closeOptions handler, not through
            // this entry alone.
            Btn("Close Options Button", o, "Close", closeOptions.SetInactive);

            var dnd = go.GetComponent<DragAndDropHandler>();
            dnd.onBeginDrag.AddListener(dnd.BeginVideoInfoDrag);
            dnd.onDrag.AddListener(dnd.DragVideoInfo);
            dnd.onEndDrag.AddListener(dnd.DropVideoInfo);
            // The activator holds this entry's options panel. Clicks, presses and releases are all
            // routed to its detection methods.
            var activator = go.GetComponent<InfoButtonOptionsPanelActivator>();
            Set(activator, "optionsPanel", options);
            activator.onPointerClick.AddListener(activator.DetectRightClick);
            activator.onPointerDown.AddListener(activator.DetectPointerDown);
            activator.onPointerUp.AddListener(activator.DetectPointerUp);
            return item;
        }

        // The rename field's end of edit, bound to the entry's own handler so each copy renames itself.
        static UnityEngine.Events.UnityAction<string> EndEdit(VideoInfoButtonRenameHandler renamer) =>
            (UnityEngine.Events.UnityAction<string>)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction<string>), renamer,
                typeof(Parts).GetMethod(nameof(UpdateText), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));

        /// <summary>
        /// The string from the field is dropped here, and the handler's UpdateText is called with
        /// no argument. Because EndEdit binds this static method to a renamer, the delegate takes
        /// only the string and calls the method for that renamer.
        /// </summary>
        static void UpdateText(VideoInfoButtonRenameHandler renamer, string text) => renamer.UpdateText();
    }
}
