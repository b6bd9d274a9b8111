/*
 * Orders security group records by Name followed directly by Root, so groups with the same name
 * are ordered by root.
 */
namespace Zallavio.SearchEngine.Admin {
    using System;
    using System.Collections;
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.Index;
    using Zallavio.SearchEngine.Utils;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    public class SecurityGroupSorter : IComparer{
        public int Compare(Object a, Object b){

            SecurityGroupRecord A = (SecurityGroupRecord)a;
            SecurityGroupRecord B = (SecurityGroupRecord)b;

            // A null Name or Root is concatenated as an empty string.
            return (A.Name + A.Root).CompareTo(B.Name + B.Root); 
        }
    }
}
