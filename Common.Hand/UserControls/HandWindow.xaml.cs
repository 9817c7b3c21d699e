/*
 * Full-screen window for the hand tool over one image document. The constructor switches
 * navigation to FullscreenView and builds the markup. Once the native window exists, the document
 * is handed to the hosted view model. Any key except left Ctrl closes the window. Closing detaches
 * the view model, returns navigation to GraphicsView, refocuses the parent and fits the image to
 * the screen.
 */
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Hand.ViewModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;

namespace Common.Hand.UserControls
{
    /// <summary>
    /// Окно с инструментом для перемещения iamge.
    /// </summary>
    public partial class HandWindow
    {
        private Window _parentWindow;
        private IImageDocument _imageDocument;

        private ICommonCommandMediatorContainer _commandMediator;

        /// <summary>
        /// Private, so callers must supply both the parent window and the document.
        /// </summary>
        private HandWindow() { }
        
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HandWindow"/>.
        /// </summary>
        /// <param name="parent">Окно с которого была вызвана команда.</param>
        /// <param name="imageDocument">Изображение с которым работает окно.</param>
        public HandWindow(Window parent, IImageDocument imageDocument)
        {
            _parentWindow = parent;
            _imageDocument = imageDocument;

            // As the owner, the parent keeps this window in front of it.
            Owner = _parentWindow;

            _commandMediator =
                CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // Runs before InitializeComponent, so anything built from the markup that reads the
            // current module sees FullscreenView.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.FullscreenView);

            InitializeComponent();

            SourceInitialized += OnSourceInitialized;
            Closed += OnClosed;
        }

        private void OnClosed(object sender, System.EventArgs e)
        {
            (hand.DataContext as HandViewModel)?.OnNavigateFrom();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.GraphicsView);

            _parentWindow.Focus();

            _commandMediator.ContentCommands.FitToScreen.Execute();
        }

        private void OnSourceInitialized(object sender, System.EventArgs e)
        {
            (hand.DataContext as HandViewModel)?.OnFullScreenNavigateTo(_imageDocument);
        }
        
        /// <summary>
        /// Left Ctrl passes through; every other key is marked handled and closes the window.
        /// </summary>
        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl)
            {
                return;
            }

            e.Handled = true;

            Close();
        }
    }
}
