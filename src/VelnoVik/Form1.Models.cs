/*
 * Nested data holders for Form1: report variables and named SQL data sources grouped by Reportvd,
 * a wrapper around a list of user ids, and a private criterion that tests one user entry against a
 * stored id.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelnoVik
{
	public partial class Form1 : Form
	{
        public class RaportVariables
        {
            public string Name { get; set; }
            public string Alias { get; set; }
            public string VarType { get; set; }
            public string Value { get; set; }
            public string ValueColumn { get; set; }
            public string KeyColumn { get; set; }
            public string BindingSQL { get; set; }
            public string AddOn { get; set; }
        }
        public class RaportDataSource
        {
            public string Name { get; set; }
            public string SQL { get; set; }
        }
        public class Reportvd
        {
            /// <summary>
            /// Neither list is created here, so both stay null until a caller or deserializer
            /// assigns them.
            /// </summary>
            public List<RaportVariables> Variables { get; set; }
            public List<RaportDataSource> dataSources { get; set; }
        }

        public class ModelUnAutUser
        {
            /// <summary>
            /// Likewise null until assigned.
            /// </summary>
            public List<UnAutUser> UnAutUserList { get; set; }
        }
        public class UnAutUser
        {
            public string UserId { get; set; }
        }

        private sealed class SearchCriteria
        {
            /// <summary>
            /// Set this before calling Matches, which compares against it directly.
            /// </summary>
            public string userId;

            internal bool Matches(UnAutUser x)
            {
                // String == compares ordinally and case-sensitively, so "abc" does not match
                // "ABC"; a null userId matches only a null UserId, and a null x throws.
                return x.UserId == userId;
            }
        }
    }
}
