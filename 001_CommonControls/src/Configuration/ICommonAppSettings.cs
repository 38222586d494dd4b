/*
 * Declares a settings contract with whole-set Load, ReLoad and Save, plus per-member variants
 * where a lambda such as () => WorkingFolderName picks the one property to load or save.
 * ThisReference holds a settings object of the same contract.
 */
using CommonControls.ODBMS;
using System;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace CommonControls.Configuration
{
    public interface ICommonAppSettings
    {
        void Load();
        void ReLoad();
        void LoadMemberOnly(Expression<Func<object>> propertyNameLambda);
        void Save();
        void SaveMemberOnly(Expression<Func<object>> propertyNameLambda);
        string WorkingFolderName
        {
            get;
            set;
        }
        string VersionInfo
        {
            get;
            set;
        }
        ICommonAppSettings ThisReference
        {
            get;
            set;
        }
    }
}
