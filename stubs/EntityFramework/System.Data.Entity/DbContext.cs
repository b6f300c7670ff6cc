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
    /// A unit of work over the store of its type. It hands out its own object for each saved entity
    /// it reads, one per entity; Add, Remove, Modified and the changes made to its objects reach the
    /// store only through SaveChanges.
    /// </summary>
    public class DbContext : IDisposable
    {
        readonly List<object> _added = new List<object>(), _deleted = new List<object>(), _modified = new List<object>();
        // This context's object for each saved entity, and what each object held when it was read.
        readonly Dictionary<object, object> _copies = new Dictionary<object, object>(Same.Instance);
        readonly Dictionary<object, Image> _read = new Dictionary<object, Image>(Same.Instance);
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

        /// <summary>
        /// Writes what changed in this context's objects since they were read, saves the entities added
        /// (and the new ones they or those objects reach) and deletes the removed ones; then reads all its
        /// objects again, with their keys, foreign keys and links as saved.
        /// </summary>
        public int SaveChanges()
        {
            var store = Store;
            lock (store)
            {
                var added = new Dictionary<object, object>(Same.Instance);
                var fresh = new List<object>();
                Func<object, object> saved = x =>
                {
                    object twin;
                    if ((twin = Saved(x)) == null && !added.TryGetValue(x, out twin))
                    {
                        added[x] = twin = Activator.CreateInstance(x.GetType(), true);
                        fresh.Add(x);
                    }
                    return twin;
                };
                _added.ForEach(x => saved(x));
                var count = 0;
                foreach (var read in _read.ToList())
                {
                    var info = store.Model.Info(read.Key.GetType());
                    if (info.Update(read.Value.Saved, read.Value, info.Read(read.Key, saved), _modified.Contains(read.Key, Same.Instance)))
                        count++;
                }
                for (var i = 0; i < fresh.Count; i++)
                {
                    var info = store.Model.Info(fresh[i].GetType());
                    info.Write(added[fresh[i]], info.Read(fresh[i], saved));
                }
                count += store.Save(added.Values.ToList(), _deleted.Select(Saved).Where(x => x != null).ToList());

                foreach (var pair in added)
                {
                    _copies[pair.Value] = pair.Key;
                    _read[pair.Key] = new Image { Saved = pair.Value };
                }
                var rows = store.Saved();
                foreach (var read in _read.Where(x => !rows.Contains(x.Value.Saved)).ToList())
                {
                    _copies.Remove(read.Value.Saved);
                    _read.Remove(read.Key);
                }
                var pending = _read.Keys.ToList();
                for (var i = 0; i < pending.Count; i++)
                    Load(pending[i], pending);

                _added.Clear();
                _deleted.Clear();
                _modified.Clear();
                return count;
            }
        }

        internal void Track(object entity, EntityState state)
        {
            if (entity == null) throw new ArgumentNullException("entity");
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
            else if (state == EntityState.Unchanged && !wasAdded && !_read.ContainsKey(entity))
                lock (store)
                {
                    // An entity from elsewhere stands here for the saved one with its key, as it is now.
                    var saved = store.Find(entity);
                    if (saved == null) return;
                    object copy;
                    if (_copies.TryGetValue(saved, out copy)) _read.Remove(copy);
                    _copies[saved] = entity;
                    _read[entity] = store.Model.Info(entity.GetType()).Read(entity, x => Saved(x) ?? x);
                    _read[entity].Saved = saved;
                }
        }

        /// <summary>The saved entity behind an object: its own for this context's, else the one with its key; null for a new one.</summary>
        object Saved(object entity)
        {
            Image read;
            return _read.TryGetValue(entity, out read) ? read.Saved : Store.Find(entity);
        }

        /// <summary>This context's object for what a query found, if it is a saved entity.</summary>
        internal object Found(object value)
        {
            return value != null && Store.Model.Types.ContainsKey(value.GetType()) ? Copy(value, true) : value;
        }

        /// <summary>This context's object for a saved entity: made on first read, read again while it holds no change.</summary>
        object Copy(object saved, bool refresh, List<object> pending = null)
        {
            var loading = pending ?? new List<object>();
            object copy;
            if (!_copies.TryGetValue(saved, out copy))
            {
                _copies[saved] = copy = Activator.CreateInstance(saved.GetType(), true);
                _read[copy] = new Image { Saved = saved };
                loading.Add(copy);
            }
            else if (refresh)
            {
                var info = Store.Model.Info(copy.GetType());
                if (_read[copy].Holds(info.Read(copy, x => Saved(x) ?? x))) loading.Add(copy);
            }
            if (pending == null)
                for (var i = 0; i < loading.Count; i++)
                    Load(loading[i], loading);
            return copy;
        }

        /// <summary>Gives one of this context's objects what its saved entity holds, and remembers that as read.</summary>
        void Load(object copy, List<object> pending)
        {
            var saved = _read[copy].Saved;
            var info = Store.Model.Info(saved.GetType());
            info.Write(copy, info.Read(saved, x => Copy(x, false, pending)));
            _read[copy] = info.Read(saved, x => x);
            _read[copy].Saved = saved;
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
            _query = new Query<TEntity>(new QueryProvider(context), Rows().AsQueryable().Expression);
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

        /// <summary>An entity that this context did not read stands for the saved one with its key.</summary>
        public TEntity Attach(TEntity entity)
        {
            _context.Track(entity, EntityState.Unchanged);
            return entity;
        }

        /// <summary>Each query run reads the saved rows as they are then.</summary>
        IEnumerable<TEntity> Rows()
        {
            foreach (var entity in _context.Store.Rows<TEntity>())
                yield return entity;
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return _query.GetEnumerator();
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

    /// <summary>A query over a context's DbSet, run when enumerated.</summary>
    internal sealed class Query<T> : IOrderedQueryable<T>
    {
        readonly QueryProvider _provider;

        public Query(QueryProvider provider, Expression expression)
        {
            _provider = provider;
            Expression = expression;
        }

        public Expression Expression { get; private set; }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public IQueryProvider Provider
        {
            get { return _provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _provider.List<T>(Expression).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Runs queries over the saved entities, comparing text without regard to case as the database
    /// does, and hands out the context's own objects for the entities found.
    /// </summary>
    internal sealed class QueryProvider : IQueryProvider
    {
        static readonly IQueryProvider Objects = new EnumerableQuery<object>(new object[0]);
        readonly DbContext _context;

        public QueryProvider(DbContext context)
        {
            _context = context;
        }

        public IQueryable<T> CreateQuery<T>(Expression expression)
        {
            return new Query<T>(this, expression);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(expression.Type.GetGenericArguments()[0]), this, expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            lock (_context.Store)
                return (TResult)_context.Found(Objects.Execute<TResult>(IgnoreCase.Instance.Visit(expression)));
        }

        public object Execute(Expression expression)
        {
            return Execute<object>(Expression.Convert(expression, typeof(object)));
        }

        public List<T> List<T>(Expression expression)
        {
            lock (_context.Store)
                return ((IEnumerable<T>)new EnumerableQuery<T>(IgnoreCase.Instance.Visit(expression))).Select(x => (T)_context.Found(x)).ToList();
        }
    }

    /// <summary>Makes ==, Equals, Contains, StartsWith and EndsWith on text ignore case; a null text matches nothing.</summary>
    internal sealed class IgnoreCase : ExpressionVisitor
    {
        public static readonly IgnoreCase Instance = new IgnoreCase();
        static readonly Expression Comparison = Expression.Constant(StringComparison.OrdinalIgnoreCase);
        static readonly MethodInfo TextEquals = typeof(string).GetMethod("Equals", new[] { typeof(string), typeof(string), typeof(StringComparison) });

        protected override Expression VisitBinary(BinaryExpression node)
        {
            if ((node.NodeType != ExpressionType.Equal && node.NodeType != ExpressionType.NotEqual) || node.Left.Type != typeof(string) || node.Right.Type != typeof(string))
                return base.VisitBinary(node);
            Expression equal = Expression.Call(TextEquals, Visit(node.Left), Visit(node.Right), Comparison);
            return node.NodeType == ExpressionType.Equal ? equal : Expression.Not(equal);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node.Method.DeclaringType != typeof(string) || node.Arguments.Count != (node.Object == null ? 2 : 1) || node.Arguments.Any(x => x.Type != typeof(string)))
                return base.VisitMethodCall(node);
            var arguments = node.Arguments.Select(Visit).ToList();
            if (node.Object == null)
                return node.Method.Name == "Equals" ? Expression.Call(TextEquals, arguments[0], arguments[1], Comparison) : base.VisitMethodCall(node);

            var text = Visit(node.Object);
            Expression call;
            if (node.Method.Name == "Contains")
                call = Expression.GreaterThanOrEqual(Expression.Call(text, "IndexOf", null, arguments[0], Comparison), Expression.Constant(0));
            else if (node.Method.Name == "StartsWith" || node.Method.Name == "EndsWith" || node.Method.Name == "Equals")
                call = Expression.Call(text, node.Method.Name, null, arguments[0], Comparison);
            else
                return base.VisitMethodCall(node);
            return Expression.AndAlso(Expression.NotEqual(text, Expression.Constant(null, typeof(string))), call);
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

        /// <summary>Modified makes SaveChanges write every value of this entity over the saved one.</summary>
        public EntityState State
        {
            set { _context.Track(_entity, value); }
        }
    }
}
