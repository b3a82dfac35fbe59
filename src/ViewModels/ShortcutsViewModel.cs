/*
 * Gathers commands from shared command-manager mediators, wraps each as a Prism DelegateCommand,
 * and builds a WPF InputBindingCollection that maps key gestures to them, exposed as KeyBindings.
 * Keys that plain gestures don't cover (arrows, paging keys, Space, Alt, Escape, Enter and
 * OemPipe) arrive through LastKeyDownChangedCommand and LastKeyUpChangedCommand. These are skipped
 * when a text box, menu item or browser control has focus; otherwise they turn the key into
 * navigation, an aggregator event or a command. IsShortcutsEnabled is the shared gate: progress
 * events switch it off and on, and every key helper except the Escape one returns early while it
 * is false. The constructor only resolves managers and CloseApp, so InitShortcuts must run before
 * the other commands, the key commands or KeyBindings are anything but null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Infrastructure.Constants;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators.CommandManagers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Media;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.MVVM;
using Common.UI.Events.KeyDownEvents;
using Common.Web.Helpers;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.Infrastructure.Logics;
using Common.WebBrowser.Helpers;

namespace Sydalin.DAM.AppBase.ViewModels
{
    public class ShortcutsViewModel : ObservableItem, IShortcutsViewModel
    {
        /// <summary>
        /// Command managers taken from the two mediator containers in the constructor and never
        /// reassigned; every wrapped command below forwards to one of them.
        /// </summary>
        private readonly PanelsVisibilityCommandManager _panelsVisibilityCommandManager;
        private readonly ImageCommandManager _commonImageCommands;
        private readonly AttributesCommandManager _attributeCommands;
        private readonly GalleryCommandManager _galleryCommands;
        private readonly ContentCommandManager _contentCommands;
        private readonly FilesCommandManager _fileCommands;
        private readonly PresetsCommandManager _presetsCommandManager;
        private readonly DAMHistoryCommandManager _damHistoryCommands;
        private readonly DAMFilesCommandManager _damFilesCommandManager;
        private readonly NodeCommandManager _nodeCommandManager;
        private readonly ToolsCommandManager _toolsCommandManager;
        private readonly ModesCommandManager _modesCommandManager;
        private readonly MaskCommandManager _maskCommandManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Stays null until InitShortcuts assigns it through the dispatcher.
        /// </summary>
        private InputBindingCollection _keyBindings;
        /// <summary>
        /// False from construction until InitShortcuts sets it; after that, ShowProgress and
        /// HideProgress events flip it.
        /// </summary>
        private bool _isShortcutsEnabled;
        /// <summary>
        /// Backing field for the lazily created AddFolderCommand; null until that getter first
        /// runs.
        /// </summary>
        private DelegateCommand _addFolderCommand;
        private DelegateCommand<KeyEventArgs> _lastKeyDownChangedCommand;
        private DelegateCommand<KeyEventArgs> _lastKeyUpChangedCommand;

        /// <summary>
        /// The auto-properties below are assigned in InitShortcuts and raise no change
        /// notification, so anything reading them before that call sees null.
        /// </summary>
        public DelegateCommand IncreaseCommand { get; private set; }

        public DelegateCommand DecreaseCommand { get; private set; }

        public DelegateCommand DecreaseBrushSoftnessCommand { get; private set; }

        public DelegateCommand IncreaseBrushSoftnessCommand { get; private set; }

        /// <summary>
        /// Wraps SetRating with argument 0; the five star commands below pass 1 to 5 in the same
        /// way.
        /// </summary>
        public DelegateCommand SetUnrated { get; private set; }

        public DelegateCommand SetOneStar { get; private set; }

        public DelegateCommand SetTwoStar { get; private set; }

        public DelegateCommand SetThreeStar { get; private set; }

        public DelegateCommand SetFourStar { get; private set; }

        public DelegateCommand SetFiveStar { get; private set; }

        /// <summary>
        /// Each label command wraps SetColor with a fixed ImageColorType.
        /// </summary>
        public DelegateCommand SetRedLabel { get; private set; }

        public DelegateCommand SetYellowLabel { get; private set; }

        public DelegateCommand SetGreenLabel { get; private set; }

        public DelegateCommand SetBlueLabel { get; private set; }

        /// <summary>
        /// SetFlagged and SetUnflagged share SetFlag and differ only in the ImageFlagType argument.
        /// </summary>
        public DelegateCommand SetFlagged { get; private set; }

        public DelegateCommand RejectOrSubtractCommand { get; private set; }

        public DelegateCommand SetUnflagged { get; private set; }

        public DelegateCommand MoveToTrashCommand { get; private set; }

        public DelegateCommand ShowInExplorerCommand { get; private set; }

        /// <summary>
        /// Get-only and assigned in the constructor, so it is the only command that exists before
        /// InitShortcuts.
        /// </summary>
        public DelegateCommand CloseApp { get; }

        /// <summary>
        /// Has no key gesture; SetSpacePressed runs it on Space release, and it is tried before
        /// SwitchZoom.
        /// </summary>
        public DelegateCommand SwitchView { get; private set; }

        public DelegateCommand SwitchZoom { get; private set; }

        /// <summary>
        /// The four directional image commands have no gesture; ArrowPressed chooses among them.
        /// </summary>
        public DelegateCommand NavigateToPrevImage { get; private set; }

        public DelegateCommand NavigateToNextImage { get; private set; }

        public DelegateCommand NavigateToUpperImage { get; private set; }

        public DelegateCommand NavigateToLowerImage { get; private set; }

        /// <summary>
        /// Bound to Home in the gesture list and also chosen by PagePressed in the presets module.
        /// </summary>
        public DelegateCommand NavigateToFirstInRowImage { get; private set; }

        public DelegateCommand NavigateToLastInRowImage { get; private set; }

        public DelegateCommand NavigateToFirstImage { get; private set; }

        public DelegateCommand NavigateToLastImage { get; private set; }

        public DelegateCommand NavigateToPageUpImage { get; private set; }

        public DelegateCommand NavigateToPageDownImage { get; private set; }

        public DelegateCommand ZoomOut { get; private set; }

        public DelegateCommand ZoomIn { get; private set; }

        public DelegateCommand Undo { get; private set; }

        public DelegateCommand Redo { get; private set; }

        /// <summary>
        /// Reached only through ArrowPressed, when Ctrl alone is held outside the presets module.
        /// </summary>
        public DelegateCommand NavigateToNextLook { get; private set; }

        public DelegateCommand NavigateToPrevLook { get; private set; }

        public DelegateCommand SelectAll { get; private set; }

        public DelegateCommand DeselectAll { get; private set; }

        public DelegateCommand OpenImageCommand { get; private set; }

        public DelegateCommand ExportCommand { get; private set; }

        public DelegateCommand PrintImageCommand { get; private set; }

        public DelegateCommand SyncAdjustmentCommand { get; private set; }

        public DelegateCommand BrushModeCommand { get; private set; }

        public DelegateCommand CropCommand { get; private set; }

        /// <summary>
        /// Run by EnterKeyDown when Enter is pressed.
        /// </summary>
        public DelegateCommand FinishCropCommand { get; private set; }

        public DelegateCommand RadialModeCommand { get; private set; }

        public DelegateCommand NavigateToGalleryCommand { get; private set; }

        public DelegateCommand OpenSearchCommand { get; private set; }

        public DelegateCommand TransformCommand { get; private set; }

        public DelegateCommand CloneCommand { get; private set; }

        public DelegateCommand EraseCommand { get; private set; }

        public DelegateCommand InvertMaskCommand { get; private set; }

        public DelegateCommand ColorPickerCommand { get; private set; }

        /// <summary>
        /// Uses SetProperty so a view bound to it sees the instance assigned in InitShortcuts.
        /// </summary>
        public DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand
        {
            get
            {
                return _lastKeyDownChangedCommand;
            }

            private set
            {
                SetProperty(ref _lastKeyDownChangedCommand, value);
            }
        }

        public DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand
        {
            get
            {
                return _lastKeyUpChangedCommand;
            }

            private set
            {
                SetProperty(ref _lastKeyUpChangedCommand, value);
            }
        }

        public DelegateCommand NewAlbumCommand { get; private set; }

        /// <summary>
        /// Created on first read rather than in InitShortcuts; GetInputBindingCollection reads it,
        /// and its CanExecute forwards to AddRefFolder.
        /// </summary>
        public DelegateCommand AddFolderCommand
        {
            get { return _addFolderCommand ?? (_addFolderCommand = new DelegateCommand(AddReferencedFolderCommandExecute, AddReferencedFolderCommandCanExecute)); }
        }

        public DelegateCommand RemoveFromCatalogCommand { get; private set; }

        public DelegateCommand CopyAdjustmentCommand { get; private set; }

        public DelegateCommand PasteAdjustmentCommand { get; private set; }

        public DelegateCommand ResetAdjustmentCommand { get; private set; }

        public DelegateCommand RotateRightCommand { get; private set; }

        public DelegateCommand RotateLeftCommand { get; private set; }

        public DelegateCommand Zoom100Command { get; private set; }

        public DelegateCommand FitToScreenCommand { get; private set; }

        public DelegateCommand ShowClippingCommand { get; private set; }

        public DelegateCommand ImageInfoCommand { get; private set; }

        public DelegateCommand LibraryCommand { get; private set; }

        public DelegateCommand PresetsCommand { get; private set; }

        public DelegateCommand EditCommand { get; private set; }

        public DelegateCommand FiltersCatalogCommand { get; private set; }

        public DelegateCommand QuickCompareCommand { get; private set; }

        public DelegateCommand FullScreenCommand { get; private set; }

        /// <summary>
        /// Replaced as a whole collection, never edited in place; SetProperty notifies bound views
        /// of the new instance.
        /// </summary>
        public InputBindingCollection KeyBindings
        {
            get
            {
                return _keyBindings;
            }

            set
            {
                SetProperty(ref _keyBindings, value);
            }
        }

        /// <summary>
        /// When false, the key helpers stop acting, but most of them still mark the key as handled.
        /// </summary>
        public bool IsShortcutsEnabled
        {
            get
            {
                return _isShortcutsEnabled;
            }

            set
            {
                SetProperty(ref _isShortcutsEnabled, value);
            }
        }

        /// <summary>
        /// Progress subscriptions start here, so the enabled flag follows progress events from
        /// construction on. A later InitShortcuts still forces it to true.
        /// </summary>
        public ShortcutsViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher)
        {
            _eventAggregator = eventAggregator.OrThrowIfNull(nameof(eventAggregator));
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));

            _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
            _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);

            var damMediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();

            _attributeCommands = damMediator.AttributesCommands;
            _galleryCommands = damMediator.GalleryCommands;
            _contentCommands = damMediator.ContentCommands;
            _damHistoryCommands = damMediator.DamHistoryCommands;
            _presetsCommandManager = damMediator.PresetsCommands;
            _damFilesCommandManager = damMediator.DamFilesCommands;
            _nodeCommandManager = damMediator.NodeCommands;

            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            _commonImageCommands = mediator.ImageCommands;
            _fileCommands = mediator.FilesCommands;
            _toolsCommandManager = mediator.ToolsCommands;
            _modesCommandManager = mediator.ModesCommands;
            _maskCommandManager = mediator.MaskCommands;
            _panelsVisibilityCommandManager = mediator.PanelsVisibilityCommands;

            // Created here rather than in InitShortcuts because the property is get-only.
            CloseApp = _fileCommands.Close.ToDelegateCommand();
        }

        /// <summary>
        /// Must be called once before the view uses the commands or KeyBindings. A second call
        /// makes new command instances and a new binding collection, and views holding the old ones
        /// keep them.
        /// </summary>
        public void InitShortcuts()
        {
            IncreaseCommand = _attributeCommands.IncreaseCommand.ToDelegateCommand();
            DecreaseCommand = _attributeCommands.DecreaseCommand.ToDelegateCommand();

            // A fixed argument is bound per command, so one SetRating manager command serves six
            // gestures.
            SetUnrated = _attributeCommands.SetRating.ToDelegateCommand(0);
            SetOneStar = _attributeCommands.SetRating.ToDelegateCommand(1);
            SetTwoStar = _attributeCommands.SetRating.ToDelegateCommand(2);
            SetThreeStar = _attributeCommands.SetRating.ToDelegateCommand(3);
            SetFourStar = _attributeCommands.SetRating.ToDelegateCommand(4);
            SetFiveStar = _attributeCommands.SetRating.ToDelegateCommand(5);

            SetRedLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Red);
            SetYellowLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Yellow);
            SetGreenLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Green);
            SetBlueLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Blue);

            SetFlagged = _attributeCommands.SetFlag.ToDelegateCommand(ImageFlagType.Flagged);
            RejectOrSubtractCommand = _attributeCommands.RejectOrSubtractCommand.ToDelegateCommand();
            SetUnflagged = _attributeCommands.SetFlag.ToDelegateCommand(ImageFlagType.Unflagged);

            MoveToTrashCommand = _attributeCommands.MoveToTrash.ToDelegateCommand();
            ShowInExplorerCommand = _attributeCommands.ShowInExplorer.ToDelegateCommand();

            SwitchView = _galleryCommands.SwitchView.ToDelegateCommand();

            NavigateToPrevImage = _galleryCommands.NavigateToPreviousImage.ToDelegateCommand();
            NavigateToNextImage = _galleryCommands.NavigateToNextImage.ToDelegateCommand();
            NavigateToUpperImage = _galleryCommands.NavigateToUpperImage.ToDelegateCommand();
            NavigateToLowerImage = _galleryCommands.NavigateToLowerImage.ToDelegateCommand();

            NavigateToFirstInRowImage = _galleryCommands.NavigateToFirstInRowImage.ToDelegateCommand();
            NavigateToLastInRowImage = _galleryCommands.NavigateToLastInRowImage.ToDelegateCommand();
            NavigateToFirstImage = _galleryCommands.NavigateToFirstImage.ToDelegateCommand();
            NavigateToLastImage = _galleryCommands.NavigateToLastImage.ToDelegateCommand();
            NavigateToPageUpImage = _galleryCommands.NavigateToPageUpImage.ToDelegateCommand();
            NavigateToPageDownImage = _galleryCommands.NavigateToPageDownImage.ToDelegateCommand();

            SelectAll = _galleryCommands.SelectAll.ToDelegateCommand();
            DeselectAll = _galleryCommands.DeselectAll.ToDelegateCommand();

            ZoomOut = _contentCommands.ZoomOut.ToDelegateCommand();
            ZoomIn = _contentCommands.ZoomIn.ToDelegateCommand();
            Zoom100Command = _contentCommands.Zoom100.ToDelegateCommand();
            SwitchZoom = _contentCommands.SwitchZoomMode.ToDelegateCommand();
            FitToScreenCommand = _contentCommands.FitToScreen.ToDelegateCommand();

            Undo = _damHistoryCommands.Undo.ToDelegateCommand();
            Redo = _damHistoryCommands.Redo.ToDelegateCommand();

            NavigateToNextLook =_presetsCommandManager.SelectNext.ToDelegateCommand();
            NavigateToPrevLook = _presetsCommandManager.SelectPrevious.ToDelegateCommand();

            OpenImageCommand = _damFilesCommandManager.OpenImages.ToDelegateCommand();
            ExportCommand = _fileCommands.Export.ToDelegateCommand();
            PrintImageCommand = _fileCommands.Print.ToDelegateCommand();
            SyncAdjustmentCommand = _galleryCommands.SyncAdjustment.ToDelegateCommand();

            // Both node commands are wrapped with an explicit null argument.
            NewAlbumCommand = _nodeCommandManager.CreateCollection.ToDelegateCommand(null);
            RemoveFromCatalogCommand = _nodeCommandManager.RemoveFromCollection.ToDelegateCommand(null);

            BrushModeCommand = _toolsCommandManager.Brush.ToDelegateCommand();
            CropCommand = _toolsCommandManager.Crop.ToDelegateCommand();
            FinishCropCommand = _toolsCommandManager.FinishCrop.ToDelegateCommand();
            RadialModeCommand = _toolsCommandManager.Radial.ToDelegateCommand();
            NavigateToGalleryCommand = _galleryCommands.NavigateToGalleryView.ToDelegateCommand();
            TransformCommand = _toolsCommandManager.Transform.ToDelegateCommand();
            CloneCommand = _toolsCommandManager.CloneNStamp.ToDelegateCommand();
            EraseCommand = _toolsCommandManager.Erase.ToDelegateCommand();

            CopyAdjustmentCommand = _galleryCommands.CopyAdjustment.ToDelegateCommand();
            PasteAdjustmentCommand = _galleryCommands.PasteAdjustment.ToDelegateCommand();
            ResetAdjustmentCommand = _galleryCommands.ResetAdjustment.ToDelegateCommand();

            RotateLeftCommand = _commonImageCommands.RotateLeft.ToDelegateCommand();
            RotateRightCommand = _commonImageCommands.RotateRight.ToDelegateCommand();
            // Not wrappers: these run local methods that choose the manager command by current
            // module.
            DecreaseBrushSoftnessCommand = new DelegateCommand(DecreaseBrushSoftnessExecute);
            IncreaseBrushSoftnessCommand = new DelegateCommand(IncreaseBrushSoftnessExecute);

            InvertMaskCommand = _maskCommandManager.InvertMask.ToDelegateCommand();
            ColorPickerCommand = _toolsCommandManager.ColorPicker.ToDelegateCommand();
            ShowClippingCommand = _toolsCommandManager.ShowHideClipping.ToDelegateCommand();

            QuickCompareCommand = _contentCommands.QuickCompare.ToDelegateCommand();
            FullScreenCommand = _contentCommands.FullScreen.ToDelegateCommand();

            OpenSearchCommand = _panelsVisibilityCommandManager.SearchDialogVisibilityChange.ToDelegateCommand();
            ImageInfoCommand = _panelsVisibilityCommandManager.InfoPanelVisibilityChange.ToDelegateCommand();
            LibraryCommand = _panelsVisibilityCommandManager.ShowLibrary.ToDelegateCommand();
            PresetsCommand = _panelsVisibilityCommandManager.ShowPresets.ToDelegateCommand();
            EditCommand = _panelsVisibilityCommandManager.ShowEdit.ToDelegateCommand();
            FiltersCatalogCommand = _panelsVisibilityCommandManager.FiltersPanelVisibilityChange.ToDelegateCommand();

            // Assigned through their notifying setters, so a view bound before this call picks up
            // the new commands.
            LastKeyDownChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyDownChangedCommandExecute);
            LastKeyUpChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyUpChangedCommandExecute);

            // Set unconditionally, which overrides a false left by a ShowProgress event that
            // arrived before this call.
            IsShortcutsEnabled = true;

            // The collection is built inside the lambda, so each KeyBinding, a WPF
            // DependencyObject with thread affinity, is created on the dispatcher thread. With a
            // null dispatcher, KeyBindings stays null.
            _dispatcher?.Invoke(() => KeyBindings = GetInputBindingCollection());
        }

        /// <summary>
        /// Gestures on the OEM bracket keys, kept separate and virtual so a subclass can replace
        /// them. A plain bracket changes the value up or down, Ctrl plus a bracket rotates, and
        /// Shift plus a bracket changes brush softness.
        /// </summary>
        protected virtual InputBindingCollection GetLocalizableKeyBindings()
        {
            var inputBindingCollection = new InputBindingCollection
            {
                new KeyBinding { Command = IncreaseCommand, Key = Key.OemCloseBrackets },
                new KeyBinding { Command = DecreaseCommand, Key = Key.OemOpenBrackets },
                new KeyBinding { Command = RotateRightCommand, Key = Key.OemCloseBrackets, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = RotateLeftCommand, Key = Key.OemOpenBrackets, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = DecreaseBrushSoftnessCommand, Key = Key.OemOpenBrackets, Modifiers = ModifierKeys.Shift },
                new KeyBinding { Command = IncreaseBrushSoftnessCommand, Key = Key.OemCloseBrackets, Modifiers = ModifierKeys.Shift }
            };

            return inputBindingCollection;
        }

        /// <summary>
        /// Builds the full gesture table. A key may appear several times with different modifiers,
        /// such as P for flag and Ctrl+P for print, or C for crop and Ctrl+C for copy adjustment.
        /// Some commands get two keys, such as ZoomIn on OemPlus and Add. Home, End, PageUp and
        /// PageDown also appear here, even though LastKeyDownChangedCommandExecute handles those
        /// keys itself.
        /// </summary>
        protected virtual InputBindingCollection GetInputBindingCollection()
        {
            // Built before the main table and passed to AddRange after it, so a subclass override
            // changes only the bracket gestures.
            var localizableKeyBindings = GetLocalizableKeyBindings();

            var inputBindingCollection = new InputBindingCollection
            {
                new KeyBinding { Command = SetFlagged, Key = Key.P },
                new KeyBinding { Command = RejectOrSubtractCommand, Key = Key.X },
                new KeyBinding { Command = SetUnflagged, Key = Key.U },

                new KeyBinding { Command = CopyAdjustmentCommand, Key = Key.C, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = PasteAdjustmentCommand, Key = Key.V, Modifiers = ModifierKeys.Control },
                new KeyBinding
                {
                    Command = ResetAdjustmentCommand, Key = Key.R, Modifiers = ModifierKeys.Control | ModifierKeys.Shift
                },

                new KeyBinding { Command = NavigateToFirstInRowImage, Key = Key.Home },
                new KeyBinding { Command = NavigateToLastInRowImage, Key = Key.End },
                new KeyBinding { Command = NavigateToFirstImage, Key = Key.Home, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = NavigateToLastImage, Key = Key.End, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = NavigateToPageUpImage, Key = Key.PageUp },
                new KeyBinding { Command = NavigateToPageDownImage, Key = Key.PageDown },

                new KeyBinding { Command = ZoomIn, Key = Key.OemPlus, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ZoomIn, Key = Key.Add, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ZoomOut, Key = Key.OemMinus, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ZoomOut, Key = Key.Subtract, Modifiers = ModifierKeys.Control },

                new KeyBinding { Command = SelectAll, Key = Key.A, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = DeselectAll, Key = Key.D, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = OpenImageCommand, Key = Key.O, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ExportCommand, Key = Key.E, Modifiers = ModifierKeys.Control | ModifierKeys.Shift },
                new KeyBinding { Command = PrintImageCommand, Key = Key.P, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = SyncAdjustmentCommand, Key = Key.S, Modifiers = ModifierKeys.Control | ModifierKeys.Shift },

                new KeyBinding { Command = BrushModeCommand, Key = Key.B },
                new KeyBinding { Command = CropCommand, Key = Key.C },
                new KeyBinding { Command = EraseCommand, Key = Key.E, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = CloneCommand, Key = Key.J, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = RadialModeCommand, Key = Key.R },
                new KeyBinding { Command = NavigateToGalleryCommand, Key = Key.G },
                new KeyBinding { Command = InvertMaskCommand, Key = Key.I, Modifiers = ModifierKeys.Control },

                new KeyBinding { Command = Undo, Key = Key.Z, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = Redo, Key = Key.Y, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = CloseApp, Key = Key.F4, Modifiers = ModifierKeys.Alt },
                new KeyBinding { Command = Zoom100Command, Key = Key.D1, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = Zoom100Command, Key = Key.NumPad1, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = FitToScreenCommand, Key = Key.D0, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = FitToScreenCommand, Key = Key.NumPad0, Modifiers = ModifierKeys.Control },

                new KeyBinding { Command = ShowClippingCommand, Key = Key.J },
                new KeyBinding { Command = ImageInfoCommand, Key = Key.I },

                new KeyBinding
                {
                    Command = FiltersCatalogCommand, Key = Key.L, Modifiers = ModifierKeys.Control
                },

                new KeyBinding { Command = FullScreenCommand, Key = Key.F },
                new KeyBinding { Command = ColorPickerCommand, Key = Key.W },
                new KeyBinding { Command = OpenSearchCommand, Key = Key.F, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = NewAlbumCommand, Key = Key.N, Modifiers = ModifierKeys.Control },
                new KeyBinding
                {
                    Command = AddFolderCommand, Key = Key.N, Modifiers = ModifierKeys.Control | ModifierKeys.Shift
                },
                new KeyBinding { Command = RemoveFromCatalogCommand, Key = Key.Delete },
                new KeyBinding
                {
                    Command = MoveToTrashCommand, Key = Key.Delete, Modifiers = ModifierKeys.Control
                },
                new KeyBinding
                {
                    Command = ShowInExplorerCommand, Key = Key.R, Modifiers = ModifierKeys.Control
                },
                new KeyBinding
                {
                    Command = LibraryCommand, Key = Key.L
                },
                new KeyBinding { Command = PresetsCommand, Key = Key.T },
                new KeyBinding { Command = EditCommand, Key = Key.E }
            };

            // Adds the bracket gestures from GetLocalizableKeyBindings to the main table.
            inputBindingCollection.AddRange(localizableKeyBindings);

            return inputBindingCollection;
        }

        /// <summary>
        /// Chooses the softness variant for the current module: ViewCrop uses the plain command,
        /// ViewDragNDrop the DnB one and ViewColorsSelection the CnS one. Any other module matches
        /// no case and nothing runs.
        /// </summary>
        public void DecreaseBrushSoftnessExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case (NavigationToViewEnum.ViewCrop): 
                   _modesCommandManager.DecreaseBrushSoftness.Execute();
                    break;
                case (NavigationToViewEnum.ViewDragNDrop):
                    _modesCommandManager.DecreaseBrushSoftnessDnB.Execute();
                    break;
                case (NavigationToViewEnum.ViewColorsSelection):
                    _modesCommandManager.DecreaseBrushSoftnessCnS.Execute();
                    break;
            }
        }

        /// <summary>
        /// Mirrors DecreaseBrushSoftnessExecute with the increase variants, and also does nothing
        /// in other modules.
        /// </summary>
        public void IncreaseBrushSoftnessExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case (NavigationToViewEnum.ViewCrop):
                    _modesCommandManager.IncreaseBrushSoftness.Execute();
                    break;
                case (NavigationToViewEnum.ViewDragNDrop):
                    _modesCommandManager.IncreaseBrushSoftnessDnB.Execute();
                    break;
                case (NavigationToViewEnum.ViewColorsSelection):
                    _modesCommandManager.IncreaseBrushSoftnessCnS.Execute();
                    break;
            }
        }

        /// <summary>
        /// Reached from both key-down and key-up for OemPipe, so one press runs QuickCompareCommand
        /// twice, once on press and once on release. Auto-repeat events are dropped, so holding the
        /// key adds no extra runs.
        /// </summary>
        protected void QuickCompare(KeyEventArgs e)
        {
            if (!IsShortcutsEnabled || e.IsRepeat)
            {
                return;
            }

            ExecuteCommand(QuickCompareCommand);
        }

        /// <summary>
        /// The ProgressInfo payload is ignored; any shown progress disables the shortcuts.
        /// </summary>
        private void OnShowProgress(ProgressInfo progressInfo)
        {
            SetIsShortcutsEnabled(false);
        }

        private void OnHideProgress()
        {
            SetIsShortcutsEnabled(true);
        }

        /// <summary>
        /// Public so other code can gate the shortcuts directly, alongside the progress events.
        /// </summary>
        public void SetIsShortcutsEnabled(bool isEnabled)
        {
            IsShortcutsEnabled = isEnabled;
        }

        /// <summary>
        /// Runs AddRefFolder with a null argument, then sends the analytics event; if Execute
        /// throws, no event is sent.
        /// </summary>
        private void AddReferencedFolderCommandExecute()
        {
            _nodeCommandManager.AddRefFolder.Execute(null);
            Analytics.Send(AnalyticsEventsEnum.LoadReferencedFromKeyBindings);
        }

        /// <summary>
        /// Lets the lazily created AddFolderCommand report AddRefFolder's availability.
        /// </summary>
        private bool AddReferencedFolderCommandCanExecute()
        {
            return _nodeCommandManager.AddRefFolder.CanExecute();
        }

        /// <summary>
        /// Returns at once when a text-input, menu or browser element has focus, leaving the key to
        /// it. Otherwise it sends the listed keys to their helpers and sets Handled even when the
        /// helper returned early because shortcuts are disabled. Keys not listed fall through
        /// unchanged.
        /// </summary>
        private void LastKeyDownChangedCommandExecute(KeyEventArgs e)
        {
            if (IsHandledByFocusedElement())
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    ArrowPressed(e.Key);
                    e.Handled = true;
                    break;
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                    PagePressed(e.Key);
                    e.Handled = true;
                    break;
                case Key.Space:
                    SetSpacePressed(true, e);
                    e.Handled = true;
                    break;
                case Key.System:
                    SystemKeyDown(e);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    EscapeKeyDown(e);
                    e.Handled = true;
                    break;
                case Key.Enter:
                    EnterKeyDown();
                    e.Handled = true;
                    break;
            }

            // Runs for every key that passed the focus check, so OemPipe is detected on key-down
            // here as well as on key-up.
            QuickCompareKeyUpExecute(e);
        }

        /// <summary>
        /// Not gated by IsShortcutsEnabled or IsRepeat, so subscribers receive Escape even during
        /// progress and on auto-repeat.
        /// </summary>
        private void EscapeKeyDown(KeyEventArgs e)
        {
            _eventAggregator.GetEvent<EscapeKeyDownEvent>().Publish(e);
        }

        /// <summary>
        /// Only Space and System keys are handled on release; Space release is what triggers
        /// SwitchView or SwitchZoom.
        /// </summary>
        private void LastKeyUpChangedCommandExecute(KeyEventArgs e)
        {
            if (IsHandledByFocusedElement())
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Space:
                    SetSpacePressed(false, e);
                    e.Handled = true;
                    break;
                case Key.System:
                    SystemKeyUp(e);
                    e.Handled = true;
                    break;
            }

            QuickCompareKeyUpExecute(e);
        }

        /// <summary>
        /// Virtual so a subclass can pick another quick-compare key. Handled is set for OemPipe
        /// even when QuickCompare exits early.
        /// </summary>
        protected virtual void QuickCompareKeyUpExecute(KeyEventArgs e)
        {
            if (e.Key == Key.OemPipe)
            {
                QuickCompare(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// WPF reports Alt, and keys pressed with Alt, as Key.System and puts the real key in
        /// SystemKey. Only Left or Right Alt publishes AltKeyDownEvent; other system keys are
        /// dropped, though the caller still marks them handled.
        /// </summary>
        private void SystemKeyDown(KeyEventArgs e)
        {
            if (!IsShortcutsEnabled || e.IsRepeat)
            {
                return;
            }

            Key key = e.SystemKey;
            switch (key)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                    _eventAggregator.GetEvent<AltKeyDownEvent>().Publish(e);
                    break;
            }
        }

        /// <summary>
        /// Pairs with SystemKeyDown, with the same gate and repeat filter.
        /// </summary>
        private void SystemKeyUp(KeyEventArgs e)
        {
            if (!IsShortcutsEnabled || e.IsRepeat)
            {
                return;
            }

            Key key = e.SystemKey;
            switch (key)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                    _eventAggregator.GetEvent<AltKeyUpEvent>().Publish(e);
                    break;
            }
        }

        /// <summary>
        /// Publishes the pressed state once per press, because repeats are filtered. Only on
        /// release does it run a view action. For example, if SwitchView can execute it runs and
        /// SwitchZoom is not tried; if SwitchView cannot, SwitchZoom runs when allowed.
        /// </summary>
        public void SetSpacePressed(bool isPressed, KeyEventArgs e)
        {
            if (!IsShortcutsEnabled || e.IsRepeat)
            {
                return;
            }

            _eventAggregator.GetEvent<SpaceKeyEvent>().Publish(isPressed);
            if (!isPressed)
            {
                if (SwitchView.CanExecute())
                {
                    SwitchView.Execute();
                }
                else if (SwitchZoom.CanExecute())
                {
                    SwitchZoom.Execute();
                }
            }
        }

        /// <summary>
        /// Left and Right pick look navigation only when the modifiers are exactly Ctrl, so
        /// Ctrl+Shift+Left still moves to the previous image, and only outside the presets module.
        /// Up and Down ignore modifiers.
        /// </summary>
        private void ArrowPressed(Key key)
        {
            if (!IsShortcutsEnabled)
            {
                return;
            }

            DelegateCommand navigateCommand = null;
            // Inside the presets module, Ctrl+Left and Ctrl+Right fall back to image navigation.
            var isPresetsModule = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.ViewPresets);
            switch (key)
            {
                case Key.Left:
                    navigateCommand = Keyboard.Modifiers == ModifierKeys.Control && !isPresetsModule ? NavigateToPrevLook : NavigateToPrevImage;
                    break;
                case Key.Right:
                    navigateCommand = Keyboard.Modifiers == ModifierKeys.Control && !isPresetsModule ? NavigateToNextLook : NavigateToNextImage;
                    break;
                case Key.Up:
                    navigateCommand = NavigateToUpperImage;
                    break;
                case Key.Down:
                    navigateCommand = NavigateToLowerImage;
                    break;
            }

            ExecuteCommand(navigateCommand);
        }

        /// <summary>
        /// A command is chosen only in the presets module. Elsewhere cmd stays null and
        /// ExecuteCommand runs nothing, though the caller still marks the key handled. In presets,
        /// Home gives NavigateToFirstInRowImage and Ctrl+Home gives NavigateToFirstImage.
        /// </summary>
        private void PagePressed(Key key)
        {
            if (!IsShortcutsEnabled)
            {
                return;
            }

            DelegateCommand cmd = null;

            if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.ViewPresets))
            {
                switch (key)
                {
                    case Key.PageUp:
                        cmd = NavigateToPageUpImage;
                        break;
                    case Key.PageDown:
                        cmd = NavigateToPageDownImage;
                        break;
                    case Key.Home:
                        cmd = Keyboard.Modifiers == ModifierKeys.Control
                            ? NavigateToFirstImage
                            : NavigateToFirstInRowImage;
                        break;
                    case Key.End:
                        cmd = Keyboard.Modifiers == ModifierKeys.Control ? NavigateToLastImage : NavigateToLastInRowImage;
                        break;
                }
            }

            ExecuteCommand(cmd);
        }

        /// <summary>
        /// Enter only tries FinishCropCommand; its CanExecute decides whether anything happens.
        /// </summary>
        private void EnterKeyDown()
        {
            if (!IsShortcutsEnabled)
            {
                return;
            }

            ExecuteCommand(FinishCropCommand);
        }

        /// <summary>
        /// Accepts null and checks CanExecute first, so callers can pass an unchosen or
        /// uninitialized command.
        /// </summary>
        private static void ExecuteCommand(DelegateCommand command)
        {
            if (command != null && command.CanExecute())
            {
                command.Execute();
            }
        }

        /// <summary>
        /// Checks both the logical focus in the main window's focus scope and the keyboard focus,
        /// since WPF tracks these separately. Either one being a TextBox, MenuItem or browser
        /// control counts as handled. Without a main window it returns false, and keys are
        /// processed.
        /// </summary>
        private static bool IsHandledByFocusedElement()
        {
            if (Application.Current.MainWindow != null)
            {
                var focusedElement = FocusManager.GetFocusedElement(Application.Current.MainWindow);
                var keyboardFocusedElement = Keyboard.FocusedElement;

                bool isHandledByFocusedElement = focusedElement is TextBox || focusedElement is MenuItem
                                                                           || BrowserHelper.IsWebBrowserControl(focusedElement);

                bool isHandledByKeyboardFocusedElement = keyboardFocusedElement is TextBox || keyboardFocusedElement is MenuItem
                                                                                           || BrowserHelper.IsWebBrowserControl(keyboardFocusedElement);

                return isHandledByFocusedElement || isHandledByKeyboardFocusedElement;
            }

            return false;
        }
    }
}
