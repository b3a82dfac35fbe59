// Replacement of the maker's command mediators: each command manager exposes mediator commands,
// the module that owns a command registers its handler, and the shortcuts wrap them in
// DelegateCommands. One DAM container serves both mediator interfaces.
using System;
using Common.Infrastructure.Constants;
using Common.Infrastructure.Mediators.CommandManagers;
using Prism.Commands;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Media;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;

namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Reaches the handler that the owning module registered; without one it cannot execute.
    /// </summary>
    public class MediatorCommand
    {
        private Action _execute;
        private Func<bool> _canExecute;

        public void Register(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return _execute != null && (_canExecute?.Invoke() ?? true);
        }

        public void Execute()
        {
            _execute?.Invoke();
        }

        public DelegateCommand ToDelegateCommand()
        {
            return new DelegateCommand(Execute, CanExecute);
        }
    }

    /// <summary>
    /// A mediator command whose handler takes a parameter.
    /// </summary>
    public class MediatorCommand<T>
    {
        private Action<T> _execute;
        private Func<T, bool> _canExecute;

        public void Register(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter = default(T))
        {
            return _execute != null && (_canExecute?.Invoke(parameter) ?? true);
        }

        public void Execute(T parameter)
        {
            _execute?.Invoke(parameter);
        }

        /// <summary>
        /// The DelegateCommand passes this parameter on each call.
        /// </summary>
        public DelegateCommand ToDelegateCommand(T parameter)
        {
            return new DelegateCommand(() => Execute(parameter), () => CanExecute(parameter));
        }
    }

    public interface ICommonCommandMediatorContainer
    {
        ImageCommandManager ImageCommands { get; }

        FilesCommandManager FilesCommands { get; }

        ToolsCommandManager ToolsCommands { get; }

        ModesCommandManager ModesCommands { get; }

        MaskCommandManager MaskCommands { get; }

        PanelsVisibilityCommandManager PanelsVisibilityCommands { get; }
    }

    public class ImageCommandManager
    {
        public MediatorCommand RotateLeft { get; } = new MediatorCommand();

        public MediatorCommand RotateRight { get; } = new MediatorCommand();
    }

    public class FilesCommandManager
    {
        public MediatorCommand Close { get; } = new MediatorCommand();

        public MediatorCommand Export { get; } = new MediatorCommand();

        public MediatorCommand Print { get; } = new MediatorCommand();
    }

    public class ToolsCommandManager
    {
        public MediatorCommand Brush { get; } = new MediatorCommand();

        public MediatorCommand Crop { get; } = new MediatorCommand();

        public MediatorCommand FinishCrop { get; } = new MediatorCommand();

        public MediatorCommand Radial { get; } = new MediatorCommand();

        public MediatorCommand Transform { get; } = new MediatorCommand();

        public MediatorCommand CloneNStamp { get; } = new MediatorCommand();

        public MediatorCommand Erase { get; } = new MediatorCommand();

        public MediatorCommand ColorPicker { get; } = new MediatorCommand();

        public MediatorCommand ShowHideClipping { get; } = new MediatorCommand();
    }

    /// <summary>
    /// Brush softness of the crop, drag-and-drop (DnB) and colour selection (CnS) modules.
    /// </summary>
    public class ModesCommandManager
    {
        public MediatorCommand DecreaseBrushSoftness { get; } = new MediatorCommand();

        public MediatorCommand DecreaseBrushSoftnessDnB { get; } = new MediatorCommand();

        public MediatorCommand DecreaseBrushSoftnessCnS { get; } = new MediatorCommand();

        public MediatorCommand IncreaseBrushSoftness { get; } = new MediatorCommand();

        public MediatorCommand IncreaseBrushSoftnessDnB { get; } = new MediatorCommand();

        public MediatorCommand IncreaseBrushSoftnessCnS { get; } = new MediatorCommand();
    }

    public class MaskCommandManager
    {
        public MediatorCommand InvertMask { get; } = new MediatorCommand();
    }

    public class PanelsVisibilityCommandManager
    {
        public MediatorCommand SearchDialogVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand InfoPanelVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand ShowLibrary { get; } = new MediatorCommand();

        public MediatorCommand ShowPresets { get; } = new MediatorCommand();

        public MediatorCommand ShowEdit { get; } = new MediatorCommand();

        public MediatorCommand FiltersPanelVisibilityChange { get; } = new MediatorCommand();
    }
}

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Holds the registered mediator container and hands it out as the interface asked for.
    /// </summary>
    public class CommandMediatorContainer
    {
        private ICommonCommandMediatorContainer _mediatorContainer;

        public static CommandMediatorContainer Instance { get; } = new CommandMediatorContainer();

        public void RegisterMediatorContainer(ICommonCommandMediatorContainer mediatorContainer)
        {
            _mediatorContainer = mediatorContainer;
        }

        public T GetMediator<T>() where T : ICommonCommandMediatorContainer
        {
            return (T)_mediatorContainer;
        }
    }
}

namespace Sydalin.DAM.Core.Mediators
{
    public interface IDAMCommandMediatorContainer : ICommonCommandMediatorContainer
    {
        AttributesCommandManager AttributesCommands { get; }

        GalleryCommandManager GalleryCommands { get; }

        ContentCommandManager ContentCommands { get; }

        DAMHistoryCommandManager DamHistoryCommands { get; }

        PresetsCommandManager PresetsCommands { get; }

        DAMFilesCommandManager DamFilesCommands { get; }

        NodeCommandManager NodeCommands { get; }
    }

    public class AttributesCommandManager
    {
        public MediatorCommand IncreaseCommand { get; } = new MediatorCommand();

        public MediatorCommand DecreaseCommand { get; } = new MediatorCommand();

        public MediatorCommand<int?> SetRating { get; } = new MediatorCommand<int?>();

        public MediatorCommand<ImageColorType> SetColor { get; } = new MediatorCommand<ImageColorType>();

        public MediatorCommand<ImageFlagType> SetFlag { get; } = new MediatorCommand<ImageFlagType>();

        public MediatorCommand RejectOrSubtractCommand { get; } = new MediatorCommand();

        public MediatorCommand MoveToTrash { get; } = new MediatorCommand();

        public MediatorCommand ShowInExplorer { get; } = new MediatorCommand();
    }

    public class GalleryCommandManager
    {
        public MediatorCommand SwitchView { get; } = new MediatorCommand();

        public MediatorCommand NavigateToPreviousImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToNextImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToUpperImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToLowerImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToFirstInRowImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToLastInRowImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToFirstImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToLastImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToPageUpImage { get; } = new MediatorCommand();

        public MediatorCommand NavigateToPageDownImage { get; } = new MediatorCommand();

        public MediatorCommand SelectAll { get; } = new MediatorCommand();

        public MediatorCommand DeselectAll { get; } = new MediatorCommand();

        public MediatorCommand SyncAdjustment { get; } = new MediatorCommand();

        public MediatorCommand NavigateToGalleryView { get; } = new MediatorCommand();

        public MediatorCommand CopyAdjustment { get; } = new MediatorCommand();

        public MediatorCommand PasteAdjustment { get; } = new MediatorCommand();

        public MediatorCommand ResetAdjustment { get; } = new MediatorCommand();
    }
}

namespace Sydalin.DAM.Core.Media
{
    public class ContentCommandManager
    {
        public MediatorCommand ZoomOut { get; } = new MediatorCommand();

        public MediatorCommand ZoomIn { get; } = new MediatorCommand();

        public MediatorCommand Zoom100 { get; } = new MediatorCommand();

        public MediatorCommand SwitchZoomMode { get; } = new MediatorCommand();

        public MediatorCommand FitToScreen { get; } = new MediatorCommand();

        public MediatorCommand QuickCompare { get; } = new MediatorCommand();

        public MediatorCommand FullScreen { get; } = new MediatorCommand();
    }
}

namespace Sydalin.DAM.Core.Logics
{
    public class DAMHistoryCommandManager
    {
        public MediatorCommand Undo { get; } = new MediatorCommand();

        public MediatorCommand Redo { get; } = new MediatorCommand();
    }

    public class PresetsCommandManager
    {
        public MediatorCommand SelectNext { get; } = new MediatorCommand();

        public MediatorCommand SelectPrevious { get; } = new MediatorCommand();
    }
}

namespace Sydalin.DAM.Core.Models
{
    public class DAMFilesCommandManager
    {
        public MediatorCommand OpenImages { get; } = new MediatorCommand();
    }
}

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// Catalogue node commands; the parameter is the node, or null for the current one.
    /// </summary>
    public class NodeCommandManager
    {
        public MediatorCommand<object> CreateCollection { get; } = new MediatorCommand<object>();

        public MediatorCommand<object> RemoveFromCollection { get; } = new MediatorCommand<object>();

        public MediatorCommand<object> AddRefFolder { get; } = new MediatorCommand<object>();
    }
}

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// The DAM app's one mediator container: the common command managers and the DAM ones.
    /// </summary>
    public class DAMCommandMediatorContainer : IDAMCommandMediatorContainer
    {
        public ImageCommandManager ImageCommands { get; } = new ImageCommandManager();

        public FilesCommandManager FilesCommands { get; } = new FilesCommandManager();

        public ToolsCommandManager ToolsCommands { get; } = new ToolsCommandManager();

        public ModesCommandManager ModesCommands { get; } = new ModesCommandManager();

        public MaskCommandManager MaskCommands { get; } = new MaskCommandManager();

        public PanelsVisibilityCommandManager PanelsVisibilityCommands { get; } = new PanelsVisibilityCommandManager();

        public AttributesCommandManager AttributesCommands { get; } = new AttributesCommandManager();

        public GalleryCommandManager GalleryCommands { get; } = new GalleryCommandManager();

        public ContentCommandManager ContentCommands { get; } = new ContentCommandManager();

        public DAMHistoryCommandManager DamHistoryCommands { get; } = new DAMHistoryCommandManager();

        public PresetsCommandManager PresetsCommands { get; } = new PresetsCommandManager();

        public DAMFilesCommandManager DamFilesCommands { get; } = new DAMFilesCommandManager();

        public NodeCommandManager NodeCommands { get; } = new NodeCommandManager();
    }
}
