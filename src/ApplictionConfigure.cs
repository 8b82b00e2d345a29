/*
 * Plain data model for the configured applications. Each Category holds a list of Appliction
 * entries, and each entry carries run settings, a status flag and an ApplictionData holding its
 * title and four sections of setup, state, settings and visual data. Only SettingStatus sends a
 * change notification, through ModelBase, so bound views see changes to that flag alone.
 */
using System;
using System.Collections.Generic;

namespace UWPHelper
{
    /// <summary>
    /// Groups the per-application data sections. The four section fields start as null until they
    /// are assigned.
    /// </summary>
    public class ApplictionData
    {
        private SetupData _setupDatas;
        private StateData _appDatas;
        private SetData _setDatas;
        private VisualElements _appVisualElements;
        public string Title
        {
            get;set;
        } 
        public SetupData Setupdatas
        {
            get { return _setupDatas; }
            set { _setupDatas = value; }
        }
        public StateData AppDatas
        {
            get { return _appDatas; }
            set { _appDatas = value; }
        }
        public SetData SetDatas
        {
            get { return _setDatas; }
            set { _setDatas = value; }
        }
        public VisualElements AppVisualElements
        {
            get { return _appVisualElements; }
            set { _appVisualElements = value; }
        }
    }

       public class Appliction : ModelBase 
    {
           /// <summary>
           /// Created up front, so ApplictionData is non-null unless it is set to null later.
           /// </summary>
           private ApplictionData _applictionData = new ApplictionData();
        private bool _SettingStatus;
        private string _checkfile;

        public int Disorder
        {
            get;set;
        }

        public int RunOrder
        {
            get;set;
        }

        public UInt64 Runwait
        {
            get;set;
        }

        public bool SettingStatus
        {
            get
            {
                return _SettingStatus;
            }
            set
            {
                // The field is set before OnPropertyChanged is raised, so listeners read the new
                // value. Assigning the same value still raises the event.
                _SettingStatus = value;
                OnPropertyChanged("SettingStatus");
            }
        }

        public string initstate
        {
            get;set;
        }
        public string waitforexit
        {
            get;set;
        }
        public string silentexclude
        {
            get;set;
        }
        public int itemid
        {
            get;set;
        }
        public string runas
        {
            get;set;
        }

        public string pagetitle
        {
            get;set;
        }
        public ApplictionData ApplictionData
        {
            get
            { return _applictionData; }
            set
            {
                _applictionData = value;
            }
        }
        public string Checkfile
        {
            get { return _checkfile; }
            set
            {
                _checkfile = value;
            }
        }
    }


    [Serializable]
    public class Category
    {
        /// <summary>
        /// Starts as an empty list, so Applications is not null unless it is replaced.
        /// </summary>
        private List<Appliction> _applications = new List<Appliction>();
        public List<Appliction> Applications
        {
            get { return _applications; }
            set { _applications = value; }
        }
        public Category()
        {

        }
        public string Title
        {
            get;
            set;
        }

    }
}
