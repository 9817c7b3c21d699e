/*
 * View model that copies title, icon and start URI from the settings into bindable properties and
 * builds the request handler that the view attaches to CEF. The handler's request and response
 * events are forwarded to a WebModel, which publishes them; the view pulls the script list and the
 * JavaScript object container through getters. All setup runs in the constructor, and Init reads
 * the settings directly, so they must be non-null when it is called.
 */
using System.Collections.Generic;
using Common.MVVM;
using Common.WebBrowser.Helpers;
using Common.WebBrowser.Interfaces;
using Common.WebBrowser.Models;
using CefSharp;

namespace Common.WebBrowser.ViewModels
{
    public class WebViewModel : ObservableItem
    {
        private readonly WebModel _model;
        private readonly IWebBrowserSettings _webBrowserSettings;
        private RequestHandler _requestHandler;

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                // Raises PropertyChanged only when the value differs, so assigning the same string
                // again notifies nothing; the other two properties follow the same rule.
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        private string _iconFile;
        public string IconFile
        {
            get { return _iconFile; }
            set
            {
                if (_iconFile != value)
                {
                    _iconFile = value;
                    RaisePropertyChanged(() => IconFile);
                }
            }
        }

        private string _browserUri;
        public string BrowserUri
        {
            get { return _browserUri; }
            set
            {
                if (_browserUri == value) return;

                _browserUri = value;
                RaisePropertyChanged(() => BrowserUri);
            }
        }

        public WebViewModel(IWebBrowserSettings webBrowserSettings)
        {
            _model = new WebModel();
            _webBrowserSettings = webBrowserSettings;
            Init();
        }

        /// <summary>
        /// Returns the handler built during construction; nothing here replaces it afterwards.
        /// </summary>
        public IRequestHandler GetRequestHandler()
        {
            return _requestHandler;
        }

        public List<string> GetJavaScriptList()
        {
            return _webBrowserSettings?.JavaScriptList;
        }

        public ICefJsObjectContainer GetCefJsObjectContainer()
        {
            return _webBrowserSettings.CefJsObjectContainer;
        }

        private void Init()
        {
            InitRequestHandler();

            Title = _webBrowserSettings.Title;
            IconFile = _webBrowserSettings.IconFile;
            BrowserUri = _webBrowserSettings.BrowserUri;
        }

        private void InitRequestHandler()
        {
            _requestHandler = new RequestHandler(_webBrowserSettings);
            // The lambdas capture _model, so each request or response the handler reports is
            // published through the aggregator.
            _requestHandler.OnRequest += uri =>
            {
                _model.HandleUriRequest(uri);
            };
            _requestHandler.OnResponse += response =>
            {
                _model.HandleWebResponse(response);
            };
        }
    }
}
