// Stand-in for the designer program's plug-in SDK (namespace ServerDesignerCommon.Common): only the
// members that the plug-in calls.
using System;
using GrapeCity.Forguncy.Plugin;

namespace ServerDesignerCommon.Common
{
    /// <summary>
    /// Where the designer offers a cell type: on which parts of a page and in which list views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SupportUsingScopeAttribute : Attribute
    {
        public SupportUsingScopeAttribute(PageScope pageScope, ListViewScope listViewScope = ListViewScope.All)
        {
            PageScope = pageScope;
            ListViewScope = listViewScope;
        }

        public PageScope PageScope { get; }

        public ListViewScope ListViewScope { get; }
    }
}
