using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using MvcContrib.Pagination;
using MvcContrib.SubSonic.Pagination;
using SubSonic;
using Xunit;

namespace Tests.Libraries
{
    public class Product : ActiveRecord<Product>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("Products", "ProductID");

        public long ProductID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>App.config's connection string "SubSonic" (AppConfig).</summary>
    public class SubSonicPaginationTests : IClassFixture<AppConfig>
    {
        // 45 products in a temp file that App.config's |DataDirectory| points at.
        static SubSonicPaginationTests()
        {
            // A fresh GUID-named folder keeps each run's database apart from earlier runs.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The trailing separator lets the folder be joined directly with the file name that
            // follows |DataDirectory|.
            AppDomain.CurrentDomain.SetData("DataDirectory", folder + Path.DirectorySeparatorChar);
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(folder, "products.db")))
            {
                connection.Open();
                // The recursive CTE inserts "Product 1" to "Product 45"; INTEGER PRIMARY KEY
                // assigns ProductID 1 to 45 in the same order.
                new SqliteCommand("CREATE TABLE Products (ProductID INTEGER PRIMARY KEY, Name TEXT); " +
                    "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 45) INSERT INTO Products (Name) SELECT 'Product ' || i FROM n", connection).ExecuteNonQuery();
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QueryAndSqlQueryPageARealTable(bool sqlQuery)
        {
            // Page 3 holding items 41 to 45 implies a default size of 20: FirstItem = (3-1)*20+1 =
            // 41, LastItem = min(60, 45) = 45, TotalPages = ceil(45/20) = 3.
            IPagination<Product> page = sqlQuery
                ? new SqlQuery().From(Product.Schema).AsPagination<Product>(3)
                : new Query(Product.Schema).AsPagination<Product>(3);

            Assert.Equal(new[] { "Product 41", "Product 42", "Product 43", "Product 44", "Product 45" }, page.Select(p => p.Name));
            Assert.Equal(new[] { 45, 3, 41, 45 }, new[] { page.TotalItems, page.TotalPages, page.FirstItem, page.LastItem });
            Assert.True(page.HasPreviousPage);
            Assert.False(page.HasNextPage);
        }

        [Fact]
        public void LoadedPageDefaultsToTenAPage()
        {
            var loaded = new[] { new Product { Name = "Product 11" }, new Product { Name = "Product 12" } };
            IPagination<Product> page = PaginationHelper.AsPagination(loaded, 2, 12);
            // Page 2 with 12 items in all: size 10, TotalPages = ceil(12/10) = 2, FirstItem = 11,
            // LastItem = 12, and no next page.
            Assert.Equal(new[] { 10, 2, 11, 12 }, new[] { page.PageSize, page.TotalPages, page.FirstItem, page.LastItem });
            Assert.False(page.HasNextPage);
        }

        [Fact]
        public void PageNumberBelowOneThrows()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new Query(Product.Schema).AsPagination<Product>(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new SqlQuery().From(Product.Schema).AsPagination<Product>(0, 10));
            // Page 0 is rejected by all three forms, even with no items at all.
            Assert.Throws<ArgumentOutOfRangeException>(() => PaginationHelper.AsPagination(new Product[0], 0, 0));
        }
    }
}
