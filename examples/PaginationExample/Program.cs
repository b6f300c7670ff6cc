/*
 * Builds a SQLite Products table of numbered rows, then pages over it three ways through SubSonic
 * and MvcContrib, printing each page's counters and item names to the console.
 */
using System;
using System.Configuration;
using System.Linq;
using Mono.Data.Sqlite;
using MvcContrib.Pagination;
using MvcContrib.SubSonic.Pagination;
using SubSonic;

namespace PaginationExample
{
    public class Product : ActiveRecord<Product>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("Products", "ProductID");

        public long ProductID { get; set; }
        public string Name { get; set; }
    }

    class Program
    {
        static void Main()
        {
            // 45 rows; the total passed by hand to PaginationHelper below is this same number, so
            // the two must be kept in step.
            CreateProducts(45);

            Print("Query, page 3 at 20 a page", new Query(Product.Schema).AsPagination<Product>(3));
            Print("SqlQuery, page 3 at 20 a page", new SqlQuery().From(Product.Schema).AsPagination<Product>(3));

            var loaded = new SqlQuery().From(Product.Schema).Paged(2, 10).ExecuteTypedList<Product>();
            // Only the ten loaded rows are wrapped here, while the page number 2 and the total 45
            // come from the arguments, so the printed counters rest on those values matching the
            // data.
            Print("PaginationHelper over the loaded page 2 at 10 a page", PaginationHelper.AsPagination(loaded, 2, 45));
        }

        static void CreateProducts(int count)
        {
            using (var connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["SubSonic"].ConnectionString))
            {
                connection.Open();
                // Dropping and recreating makes every run start from an empty table, so the
                // INTEGER PRIMARY KEY column, an alias of SQLite's rowid, numbers the inserted
                // rows from 1 up to count.
                new SqliteCommand("DROP TABLE IF EXISTS Products; CREATE TABLE Products (ProductID INTEGER PRIMARY KEY, Name TEXT)", connection).ExecuteNonQuery();
                for (int i = 1; i <= count; i++)
                {
                    var insert = new SqliteCommand("INSERT INTO Products (Name) VALUES (@name)", connection);
                    insert.Parameters.AddWithValue("@name", "Product " + i);
                    insert.ExecuteNonQuery();
                }
            }
        }

        static void Print(string title, IPagination<Product> page)
        {
            Console.WriteLine(title + ":");
            Console.WriteLine("  FirstItem {0}, LastItem {1}, TotalItems {2}, TotalPages {3}, HasPreviousPage {4}, HasNextPage {5}",
                page.FirstItem, page.LastItem, page.TotalItems, page.TotalPages, page.HasPreviousPage, page.HasNextPage);
            Console.WriteLine("  " + string.Join(", ", page.Select(p => p.Name)));
        }
    }
}
