// Stands in for Entity Framework code first's DbContext, DbSet<T>, Entry(e).State and System.Data.EntityState.
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace System.Data
{
    public enum EntityState
    {
        Detached = 1,
        Unchanged = 2,
        Added = 4,
        Deleted = 8,
        Modified = 16
    }
}

namespace System.Data.Entity
{
    /// <summary>
    /// A unit of work over the store of its type: Add, Remove and Modified wait here until SaveChanges.
    /// </summary>
    public class DbContext : IDisposable
    {
        readonly List<object> _added = new List<object>(), _deleted = new List<object>(), _modified = new List<object>();
        MemoryStore _store;

        /// <summary>Fills the derived context's DbSet properties.</summary>
        protected DbContext()
        {
            foreach (var property in GetType().GetProperties())
                if (property.CanWrite && property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                    property.SetValue(this, Activator.CreateInstance(property.PropertyType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null));
        }

        /// <summary>The store of this context type, created and seeded by its initializer on first use.</summary>
        internal MemoryStore Store
        {
            get { return _store ?? (_store = MemoryStore.For(this)); }
        }

        public DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class
        {
            return new DbEntityEntry<TEntity>(this, entity);
        }

        public int SaveChanges()
        {
            var store = Store;
            lock (store)
            {
                var count = store.Save(_added, _deleted, _modified);
                _added.Clear();
                _deleted.Clear();
                _modified.Clear();
                return count;
            }
        }

        internal void Track(object entity, EntityState state)
        {
            var store = Store;
            var wasAdded = _added.RemoveAll(x => ReferenceEquals(x, entity)) > 0;
            _deleted.RemoveAll(x => ReferenceEquals(x, entity));
            _modified.RemoveAll(x => ReferenceEquals(x, entity));

            if (state == EntityState.Added)
            {
                store.Model.CreateCollections(entity);
                _added.Add(entity);
            }
            else if (state == EntityState.Deleted && !wasAdded)
                _deleted.Add(entity);
            else if (state == EntityState.Modified)
                _modified.Add(entity);
        }

        public void Dispose() { }
    }

    public class DbSet<TEntity> : IQueryable<TEntity> where TEntity : class
    {
        readonly DbContext _context;
        readonly IQueryable<TEntity> _query;

        internal DbSet(DbContext context)
        {
            _context = context;
            _query = new EnumerableQuery<TEntity>(Rows());
        }

        public TEntity Add(TEntity entity)
        {
            _context.Track(entity, EntityState.Added);
            return entity;
        }

        public TEntity Remove(TEntity entity)
        {
            _context.Track(entity, EntityState.Deleted);
            return entity;
        }

        /// <summary>Entities are shared with the store, so attaching only marks the entity unchanged.</summary>
        public TEntity Attach(TEntity entity)
        {
            _context.Track(entity, EntityState.Unchanged);
            return entity;
        }

        /// <summary>Each enumeration, and each query run, reads the saved rows as they are then.</summary>
        IEnumerable<TEntity> Rows()
        {
            foreach (var entity in _context.Store.Rows<TEntity>())
                yield return entity;
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return Rows().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Type ElementType
        {
            get { return typeof(TEntity); }
        }

        public Expression Expression
        {
            get { return _query.Expression; }
        }

        public IQueryProvider Provider
        {
            get { return _query.Provider; }
        }
    }
}

namespace System.Data.Entity.Infrastructure
{
    public class DbEntityEntry<TEntity> where TEntity : class
    {
        readonly DbContext _context;
        readonly TEntity _entity;

        internal DbEntityEntry(DbContext context, TEntity entity)
        {
            _context = context;
            _entity = entity;
        }

        /// <summary>Modified makes SaveChanges write every value of this entity over the saved row with its key.</summary>
        public EntityState State
        {
            set { _context.Track(_entity, value); }
        }
    }
}
