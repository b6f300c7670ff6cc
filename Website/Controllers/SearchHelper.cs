/*
 * Builds a SQL condition from search text. GetSearchColumns supplies column names with format
 * patterns, and GetSqlCriteria fills each pattern and joins the pieces with OR. GetControllerName
 * returns "Contact" for every category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;

namespace Website.Controllers
{
    public class SearchHelper
    {
        public static string GetControllerName(string category)
        {
            return "Contact";
        }

        public static string GetSqlCriteria(string searchText, string category)
        {
            StringBuilder sb = new StringBuilder();
            List<SearchColumn> lstSearchCol = SearchHelper.GetSearchColumns(category);

            // Doubling each single quote keeps the text inside the quoted literal, so O'Neil
            // becomes O''Neil. A null text stays null, and string.Format renders it as empty,
            // giving '%%'.
            string safeText = searchText == null ? null : searchText.Replace("'", "''");

            bool firstTime = true;
            foreach (SearchColumn column in lstSearchCol)
            {
                string columnText = string.Format(
                    column.SymbolFormat, column.ColumnName, safeText);

                // Puts OR only between pieces, so text ab gives [FirstName] LIKE '%ab%' OR
                // [LastName] LIKE '%ab%' OR [Email] LIKE '%ab%' OR [Phone] LIKE '%ab%'.
                if (!firstTime) sb.Append(" OR "); else firstTime = false;
                sb.Append(columnText);
            }

            return sb.ToString();
        }

        private static List<SearchColumn> GetSearchColumns(string category)
        {
            // Returns the same four columns for every category, and each column gets a new
            // SearchColumn because the list holds references.
            List<SearchColumn> lstSearchColumn = new List<SearchColumn>();
            SearchColumn sc = new SearchColumn();

            sc.ColumnName = "FirstName";
            sc.SymbolFormat = "[{0}] LIKE '%{1}%'";
            lstSearchColumn.Add(sc);

            sc = new SearchColumn();
            sc.ColumnName = "LastName";
            sc.SymbolFormat = "[{0}] LIKE '%{1}%'";
            lstSearchColumn.Add(sc);

            sc = new SearchColumn();
            sc.ColumnName = "Email";
            sc.SymbolFormat = "[{0}] LIKE '%{1}%'";
            lstSearchColumn.Add(sc);

            sc = new SearchColumn();
            sc.ColumnName = "Phone";
            sc.SymbolFormat = "[{0}] LIKE '%{1}%'";
            lstSearchColumn.Add(sc);

            return lstSearchColumn;
        }
    }

    public class SearchColumn
    {
        private string columnName;
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        private string symbolFormat;
        public string SymbolFormat
        {
            get { return symbolFormat; }
            set { symbolFormat = value; }
        }
    }
}
