/*
 * Forwards clone-and-stamp tool actions to a CloneAndStampManager bound to one layout: clone and
 * stamp points, strokes, previews, finishing and cancelling. Unlike the brush service, it adds no
 * history steps. FinishBrush passes the result on through a callback supplied by the caller.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Localizer.Helpers;
using CyraTo;
using System.Windows;
using System;
using System.Windows.Media.Imaging;

namespace Common.Core.Services
{
    public class CloneAndStampService
    {
        History _history;

        CloneAndStampManager _manager;

        string _layoutName;

        /// <summary>
        /// Set by the first Stroke and reset whenever a controller is created.
        /// </summary>
        bool _isStroke;

        public uint IDLayer { get => this._manager.IDLayer; }

        public CloneAndStampService(History history, CloneAndStampManager manager)
        {
            _history = history;
            _manager = manager;
          
        }

        public void CreateMiplCloneAndStampController(ILayout layout)
        {
            _isStroke = false;
            _layoutName = layout.Name;
            _manager.CreateMiplCloneAndStampController(layout.ID);
        }

        /// <summary>
        /// Leaves _layoutName unchanged; only the ILayout overload stores a name.
        /// </summary>
        public void CreateMiplCloneAndStampController(uint layoutID)
        {           
            _isStroke = false;           
            _manager.CreateMiplCloneAndStampController(layoutID);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _manager.SetBrushSetting(brushSetting);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _manager.SetBrushMode(brushMode);
        }

        public void SetClonePoint(Point point)
        {
            _manager.SetClonePoint(point);
        }

        public void SetStampPoint(Point point)
        {
            _manager.SetStampPoint(point);
        }

        public void StartBrush() 
        {          
            _manager.StartBrush();
        }

        /// <summary>
        /// The callback goes to the manager unchanged, and this service never touches the resulting
        /// BitmapSource itself.
        /// </summary>
        public void FinishBrush(Action<BitmapSource> action)
        {
           _manager.FinishBrush(action);
        }

        public void CancelBrush()
        {
            _manager.CancelBrush();        
        }  

        public void Stroke(Point point)
        {
            _manager.Stroke(point);

            if(!_isStroke)
            {
                _isStroke = true;
            }
        }

        /// <summary>
        /// Preview and CancelPreview only forward the call and do not change _isStroke, so
        /// previewing never counts as a stroke.
        /// </summary>
        public void Preview(Point point)
        {
            _manager.Preview(point);
        }

        public void CancelPreview()
        {
            _manager.CancelPreview();
        }
    }
}
