// Stands in for Entity Framework code first's database initializers (System.Data.Entity.Database).
using System.Collections.Generic;

namespace System.Data.Entity.Database
{
    public interface IDatabaseInitializer<in TContext> where TContext : DbContext
    {
        void InitializeDatabase(TContext context);
    }

    public class DbDatabase
    {
        static readonly Dictionary<Type, Action<DbContext>> Initializers = new Dictionary<Type, Action<DbContext>>();

        /// <summary>Sets the strategy that creates and seeds the store of TContext on its first use.</summary>
        public static void SetInitializer<TContext>(IDatabaseInitializer<TContext> strategy) where TContext : DbContext
        {
            lock (Initializers)
                Initializers[typeof(TContext)] = c => strategy.InitializeDatabase((TContext)c);
        }

        internal static void Initialize(DbContext context)
        {
            Action<DbContext> initialize;
            lock (Initializers)
                Initializers.TryGetValue(context.GetType(), out initialize);
            if (initialize != null) initialize(context);
        }
    }

    /// <summary>The in-memory store is new at each start, so it is always created and seeded.</summary>
    public class DropCreateDatabaseIfModelChanges<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
    {
        public void InitializeDatabase(TContext context)
        {
            Seed(context);
            context.SaveChanges();
        }

        protected virtual void Seed(TContext context) { }
    }
}
