// Stands in for Entity Framework's database and change tracking: one in-memory store per context type.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Database;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.Data.Entity
{
    /// <summary>
    /// Holds the saved entities of one context type for the application's life. No context hands them
    /// out (each has its own objects); its SaveChanges writes to them, then Save inserts, deletes and
    /// keeps keys, foreign keys and navigations in agreement.
    /// </summary>
    internal sealed class MemoryStore
    {
        static readonly Dictionary<Type, MemoryStore> Stores = new Dictionary<Type, MemoryStore>();

        public readonly Model Model;
        readonly Dictionary<EntityInfo, List<object>> _rows = new Dictionary<EntityInfo, List<object>>();
        readonly Dictionary<EntityInfo, int> _lastKeys = new Dictionary<EntityInfo, int>();
        // What the last save left: each dependent's principal and foreign key, and each many-to-many link.
        readonly Dictionary<Relation, Dictionary<object, Link>> _links = new Dictionary<Relation, Dictionary<object, Link>>();
        readonly Dictionary<Relation, HashSet<Link>> _pairs = new Dictionary<Relation, HashSet<Link>>();
        bool _initialized;

        MemoryStore(Type contextType)
        {
            Model = new Model(contextType);
            foreach (var info in Model.Types.Values)
            {
                _rows[info] = new List<object>();
                _lastKeys[info] = 0;
            }
            foreach (var relation in Model.Relations)
            {
                _links[relation] = new Dictionary<object, Link>(Same.Instance);
                _pairs[relation] = new HashSet<Link>();
            }
        }

        public static MemoryStore For(DbContext context)
        {
            MemoryStore store;
            lock (Stores)
                if (!Stores.TryGetValue(context.GetType(), out store))
                    Stores[context.GetType()] = store = new MemoryStore(context.GetType());

            lock (store)
                if (!store._initialized)
                {
                    store._initialized = true;
                    DbDatabase.Initialize(context);
                }
            return store;
        }

        public List<T> Rows<T>()
        {
            lock (this)
                return _rows[Model.Info(typeof(T))].Cast<T>().ToList();
        }

        /// <summary>The saved entities.</summary>
        public HashSet<object> Saved()
        {
            return new HashSet<object>(_rows.Values.SelectMany(x => x), Same.Instance);
        }

        /// <summary>The saved entity with the key of the given one, or null.</summary>
        public object Find(object entity)
        {
            // An entity whose type is derived from a DbSet's type is not in Types here, so Info
            // throws for it in this stub, unlike Entity Framework, which maps derived types into
            // the base type's set.
            var info = Model.Info(entity.GetType());
            var key = info.Key.GetValue(entity);
            return _rows[info].FirstOrDefault(x => Equals(info.Key.GetValue(x), key));
        }

        public int Save(List<object> addedList, List<object> deletedList)
        {
            var all = Saved();

            // New entities: those added, and any reached through a navigation of a saved or new entity.
            var added = new List<object>();
            var queue = all.ToList();
            foreach (var entity in addedList)
                if (all.Add(entity)) { added.Add(entity); queue.Add(entity); }
            for (var i = 0; i < queue.Count; i++)
                foreach (var target in Model.Info(queue[i].GetType()).Navigations(queue[i]))
                    if (all.Add(target)) { added.Add(target); queue.Add(target); }
            added.ForEach(Model.CreateCollections);

            var byType = Model.Types.Values.ToDictionary(x => x, x => all.Where(e => Model.Info(e.GetType()) == x).ToList());
            var deleted = new HashSet<object>(deletedList.Where(all.Contains), Same.Instance);

            // One-to-many: the side changed since the last save wins (navigation, then foreign key, then
            // the principal's collection); a new entity takes its navigation, collection or foreign key.
            var resolved = new List<Link>();
            foreach (var relation in Model.Relations.Where(x => x.Other == null))
            {
                var last = _links[relation];
                var holders = new Dictionary<object, List<object>>(Same.Instance);
                if (relation.Collection != null)
                    foreach (var principal in byType[relation.Principal])
                        foreach (var dependent in relation.Collection.Items(principal))
                        {
                            if (!holders.ContainsKey(dependent)) holders[dependent] = new List<object>();
                            holders[dependent].Add(principal);
                        }
                var keys = new Dictionary<object, object>();
                foreach (var principal in byType[relation.Principal])
                {
                    var key = relation.Principal.Key.GetValue(principal);
                    if (!keys.ContainsKey(key)) keys[key] = principal;
                }

                foreach (var dependent in byType[relation.Dependent])
                {
                    Link before;
                    var known = last.TryGetValue(dependent, out before);
                    var navigation = relation.Reference == null ? null : relation.Reference.GetValue(dependent);
                    var foreignKey = relation.ForeignKey == null ? null : relation.ForeignKey.GetValue(dependent);
                    List<object> held;
                    holders.TryGetValue(dependent, out held);
                    var holder = held == null ? null
                        : known && held.All(x => ReferenceEquals(x, before.Principal)) ? before.Principal
                        : held.First(x => !known || !ReferenceEquals(x, before.Principal));
                    object found;
                    var byKey = foreignKey != null && keys.TryGetValue(foreignKey, out found) ? found : null;

                    object principal;
                    if (!known) principal = navigation ?? holder ?? byKey;
                    else if (relation.Reference != null && !ReferenceEquals(navigation, before.Principal)) principal = navigation;
                    else if (relation.ForeignKey != null && !Equals(foreignKey, before.ForeignKey)) principal = byKey;
                    else if (relation.Collection != null && !ReferenceEquals(holder, before.Principal)) principal = holder;
                    else principal = before.Principal;
                    resolved.Add(new Link(relation, dependent, principal, held));
                }
            }

            // Deleting a principal deletes the dependents whose foreign key can't be null.
            for (var more = true; more; )
            {
                more = false;
                foreach (var link in resolved)
                    if (link.Relation.Required && link.Principal != null && deleted.Contains(link.Principal) && deleted.Add(link.Dependent))
                        more = true;
            }

            foreach (var link in resolved)
            {
                var relation = link.Relation;
                if (deleted.Contains(link.Dependent) || deleted.Contains(link.Principal)) link.Principal = null;
                if (relation.Reference != null && !deleted.Contains(link.Dependent))
                    relation.Reference.SetValue(link.Dependent, link.Principal);
                if (relation.Collection == null) continue;
                if (link.Holders != null)
                    foreach (var holder in link.Holders.Where(x => !ReferenceEquals(x, link.Principal)))
                        relation.Collection.Remove(holder, link.Dependent);
                if (link.Principal != null && !relation.Collection.Items(link.Principal).Contains(link.Dependent, Same.Instance))
                    relation.Collection.Add(link.Principal, link.Dependent);
            }

            // Many-to-many: a link added on either side is added to both; one taken from either side goes.
            foreach (var relation in Model.Relations.Where(x => x.Other != null))
            {
                var fromPrincipals = new HashSet<Link>(byType[relation.Principal].SelectMany(x => relation.Collection.Items(x).Select(y => new Link(x, y))));
                var fromDependents = new HashSet<Link>(byType[relation.Dependent].SelectMany(y => relation.Other.Items(y).Select(x => new Link(x, y))));
                var last = _pairs[relation];
                var now = new HashSet<Link>(fromPrincipals.Concat(fromDependents).Where(x =>
                    (!last.Contains(x) || fromPrincipals.Contains(x) && fromDependents.Contains(x))
                    && !deleted.Contains(x.Principal) && !deleted.Contains(x.Dependent)));
                foreach (var principal in byType[relation.Principal].Where(x => !deleted.Contains(x)))
                    relation.Collection.Set(principal, now.Where(x => ReferenceEquals(x.Principal, principal)).Select(x => x.Dependent));
                foreach (var dependent in byType[relation.Dependent].Where(x => !deleted.Contains(x)))
                    relation.Other.Set(dependent, now.Where(x => ReferenceEquals(x.Dependent, dependent)).Select(x => x.Principal));
                _pairs[relation] = now;
            }

            // Keys for new entities, then foreign keys from their principals.
            foreach (var entity in added.Where(x => !deleted.Contains(x)))
            {
                var info = Model.Info(entity.GetType());
                // In this stub only an int key gets a value, counting up from 1 per type, while
                // Entity Framework code first by convention also has the database generate long
                // and short keys.
                if (info.Key.PropertyType == typeof(int))
                    info.Key.SetValue(entity, _lastKeys[info] = _lastKeys[info] + 1);
            }
            foreach (var relation in Model.Relations.Where(x => x.Other == null))
                _links[relation].Clear();
            foreach (var link in resolved.Where(x => !deleted.Contains(x.Dependent)))
            {
                var foreignKey = link.Relation.ForeignKey;
                if (foreignKey != null && (link.Principal != null || !link.Relation.Required))
                    foreignKey.SetValue(link.Dependent, link.Principal == null ? null : link.Relation.Principal.Key.GetValue(link.Principal));
                link.ForeignKey = foreignKey == null ? null : foreignKey.GetValue(link.Dependent);
                _links[link.Relation][link.Dependent] = link;
            }

            foreach (var entity in added.Where(x => !deleted.Contains(x)))
                _rows[Model.Info(entity.GetType())].Add(entity);
            foreach (var entity in deleted)
                _rows[Model.Info(entity.GetType())].RemoveAll(x => ReferenceEquals(x, entity));

            return added.Count + deleted.Count;
        }
    }

    /// <summary>What an entity holds: its scalars, its references and its collections' items, and the saved entity it stands for.</summary>
    internal sealed class Image
    {
        public object Saved;
        public object[] Values, References;
        public List<object>[] Collections;

        public bool Holds(Image other)
        {
            return Values.SequenceEqual(other.Values) && References.SequenceEqual(other.References, Same.Instance)
                && Collections.Zip(other.Collections, (x, y) => x.Count == y.Count && !x.Except(y, Same.Instance).Any()).All(x => x);
        }
    }

    /// <summary>A dependent and its principal (many-to-many pairs compare by both ends).</summary>
    internal sealed class Link
    {
        public readonly Relation Relation;
        public readonly object Dependent;
        public readonly List<object> Holders;
        public object Principal, ForeignKey;

        public Link(object principal, object dependent)
        {
            Principal = principal;
            Dependent = dependent;
        }

        public Link(Relation relation, object dependent, object principal, List<object> holders) : this(principal, dependent)
        {
            Relation = relation;
            Holders = holders;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Link;
            return other != null && ReferenceEquals(Principal, other.Principal) && ReferenceEquals(Dependent, other.Dependent);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(Principal) * 31 + RuntimeHelpers.GetHashCode(Dependent);
        }
    }

    /// <summary>Compares entities by reference, whatever their own Equals says.</summary>
    internal sealed class Same : IEqualityComparer<object>
    {
        public static readonly Same Instance = new Same();

        public new bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(object obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }

    /// <summary>The entity types found through a context's DbSet properties, and their relations.</summary>
    internal sealed class Model
    {
        public readonly Dictionary<Type, EntityInfo> Types = new Dictionary<Type, EntityInfo>();
        public readonly List<Relation> Relations = new List<Relation>();

        public Model(Type contextType)
        {
            foreach (var property in contextType.GetProperties())
                if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                {
                    var type = property.PropertyType.GetGenericArguments()[0];
                    Types[type] = new EntityInfo(type);
                }
            foreach (var info in Types.Values)
                info.Build(this);

            // A reference pairs with the one collection of its type on the other side; so does a
            // collection with a collection (many-to-many). The rest stand alone.
            var paired = new HashSet<Navigation>();
            foreach (var dependent in Types.Values)
                foreach (var reference in dependent.References)
                {
                    var principal = Types[reference.PropertyType];
                    var inverses = principal.Collections.Where(x => x.Element == dependent.Type).ToList();
                    var inverse = inverses.Count == 1 && dependent.References.Count(x => x.PropertyType == principal.Type) == 1 ? inverses[0] : null;
                    if (inverse != null) paired.Add(inverse);
                    // In this stub [ForeignKey] is read only from the reference navigation and as
                    // a single property name, while Entity Framework also takes it on the foreign
                    // key property naming the navigation, and on a navigation as a comma-separated
                    // list for a composite key.
                    var named = reference.GetCustomAttributes(typeof(ForeignKeyAttribute), true).Cast<ForeignKeyAttribute>().Select(x => x.Name).FirstOrDefault();
                    var foreignKey = named != null ? dependent.Type.GetProperty(named)
                        : dependent.ForeignKey(principal, reference.Name + principal.Key.Name, principal.Type.Name + principal.Key.Name, principal.Key.Name);
                    Relations.Add(new Relation(principal, dependent, reference, inverse, foreignKey, null));
                }
            foreach (var principal in Types.Values)
                foreach (var collection in principal.Collections.Where(x => !paired.Contains(x)))
                {
                    paired.Add(collection);
                    var dependent = Types[collection.Element];
                    var others = dependent.Collections.Where(x => x.Element == principal.Type && !paired.Contains(x)).ToList();
                    var other = others.Count == 1 ? others[0] : null;
                    if (other != null) paired.Add(other);
                    var foreignKey = other != null ? null : dependent.ForeignKey(principal, principal.Type.Name + principal.Key.Name, principal.Key.Name);
                    Relations.Add(new Relation(principal, dependent, null, collection, foreignKey, other));
                }
        }

        public EntityInfo Info(Type type)
        {
            EntityInfo info;
            if (Types.TryGetValue(type, out info)) return info;
            throw new InvalidOperationException("The entity type " + type.Name + " is not part of the model for this context.");
        }

        /// <summary>A new entity's null collection navigations become empty collections.</summary>
        public void CreateCollections(object entity)
        {
            foreach (var collection in Info(entity.GetType()).Collections)
                collection.Create(entity);
        }
    }

    internal sealed class EntityInfo
    {
        public readonly Type Type;
        public PropertyInfo Key;
        public readonly List<PropertyInfo> Scalars = new List<PropertyInfo>(), References = new List<PropertyInfo>();
        public readonly List<Navigation> Collections = new List<Navigation>();

        public EntityInfo(Type type)
        {
            Type = type;
        }

        /// <summary>The key is the [Key] property.</summary>
        public void Build(Model model)
        {
            var properties = Type.GetProperties().Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0).ToList();
            // In this stub the key must carry [Key], and First throws InvalidOperationException
            // when no property does, while Entity Framework code first also takes a property named
            // Id or the type name plus Id by convention.
            Key = properties.First(x => x.IsDefined(typeof(KeyAttribute), true));

            foreach (var property in properties)
            {
                var type = property.PropertyType;
                var element = type.IsGenericType ? type.GetGenericArguments()[0] : null;
                if (model.Types.ContainsKey(type))
                    References.Add(property);
                else if (element != null && model.Types.ContainsKey(element) && typeof(ICollection<>).MakeGenericType(element).IsAssignableFrom(type))
                    Collections.Add(new Navigation(property, element));
                else
                    Scalars.Add(property);
            }
        }

        public PropertyInfo ForeignKey(EntityInfo principal, params string[] names)
        {
            return names.Select(x => Type.GetProperty(x)).FirstOrDefault(x => x != null
                && (Nullable.GetUnderlyingType(x.PropertyType) ?? x.PropertyType) == principal.Key.PropertyType);
        }

        /// <summary>An image of the entity, the targets of its references and collections given through map.</summary>
        public Image Read(object entity, Func<object, object> map)
        {
            return new Image
            {
                Values = Scalars.Select(x => x.GetValue(entity)).ToArray(),
                References = References.Select(x => x.GetValue(entity)).Select(x => x == null ? null : map(x)).ToArray(),
                Collections = Collections.Select(x => x.Items(entity).Select(map).ToList()).ToArray()
            };
        }

        public void Write(object entity, Image image)
        {
            Update(entity, null, image, true);
        }

        /// <summary>Gives the entity what differs between two images of it (every scalar when all); true if anything did.</summary>
        public bool Update(object entity, Image before, Image now, bool all)
        {
            var changed = all;
            for (var i = 0; i < Scalars.Count; i++)
                if (all || !Equals(before.Values[i], now.Values[i]))
                {
                    Scalars[i].SetValue(entity, now.Values[i]);
                    changed = true;
                }
            for (var i = 0; i < References.Count; i++)
                if (before == null || !ReferenceEquals(before.References[i], now.References[i]))
                {
                    References[i].SetValue(entity, now.References[i]);
                    changed = true;
                }
            for (var i = 0; i < Collections.Count; i++)
                if (before == null)
                    Collections[i].Set(entity, now.Collections[i]);
                else
                {
                    var more = now.Collections[i].Except(before.Collections[i], Same.Instance).ToList();
                    var less = before.Collections[i].Except(now.Collections[i], Same.Instance).ToList();
                    foreach (var item in more)
                        Collections[i].Add(entity, item);
                    foreach (var item in less)
                        Collections[i].Remove(entity, item);
                    changed |= more.Count + less.Count > 0;
                }
            return changed;
        }

        public IEnumerable<object> Navigations(object entity)
        {
            return References.Select(x => x.GetValue(entity)).Where(x => x != null)
                .Concat(Collections.SelectMany(x => x.Items(entity)));
        }
    }

    /// <summary>
    /// One relation: a principal and its dependents through the dependent's reference and/or the
    /// principal's collection, with the dependent's foreign key if it has one; or, with Other, two
    /// collections of a many-to-many.
    /// </summary>
    internal sealed class Relation
    {
        public readonly EntityInfo Principal, Dependent;
        public readonly PropertyInfo Reference, ForeignKey;
        public readonly Navigation Collection, Other;
        public readonly bool Required;

        public Relation(EntityInfo principal, EntityInfo dependent, PropertyInfo reference, Navigation collection, PropertyInfo foreignKey, Navigation other)
        {
            Principal = principal;
            Dependent = dependent;
            Reference = reference;
            Collection = collection;
            ForeignKey = foreignKey;
            Other = other;
            Required = foreignKey != null && foreignKey.PropertyType.IsValueType && Nullable.GetUnderlyingType(foreignKey.PropertyType) == null;
        }
    }

    /// <summary>A collection navigation, used through ICollection&lt;T&gt;.</summary>
    internal sealed class Navigation
    {
        public readonly PropertyInfo Property;
        public readonly Type Element;
        readonly MethodInfo _add, _remove;

        public Navigation(PropertyInfo property, Type element)
        {
            Property = property;
            Element = element;
            var collection = typeof(ICollection<>).MakeGenericType(element);
            _add = collection.GetMethod("Add");
            _remove = collection.GetMethod("Remove");
        }

        public List<object> Items(object owner)
        {
            var items = (IEnumerable)Property.GetValue(owner);
            return items == null ? new List<object>() : items.Cast<object>().ToList();
        }

        public void Create(object owner)
        {
            if (Property.GetValue(owner) == null)
                Property.SetValue(owner, Activator.CreateInstance(Property.PropertyType.IsInterface ? typeof(List<>).MakeGenericType(Element) : Property.PropertyType));
        }

        public void Add(object owner, object item)
        {
            Create(owner);
            _add.Invoke(Property.GetValue(owner), new[] { item });
        }

        public void Remove(object owner, object item)
        {
            var items = Property.GetValue(owner);
            if (items != null) _remove.Invoke(items, new[] { item });
        }

        /// <summary>Makes the collection hold exactly the wanted items, keeping the order of those it has.</summary>
        public void Set(object owner, IEnumerable<object> wanted)
        {
            Create(owner);
            var want = wanted.ToList();
            var have = Items(owner);
            foreach (var item in have.Where(x => !want.Contains(x, Same.Instance)))
                Remove(owner, item);
            foreach (var item in want.Where(x => !have.Contains(x, Same.Instance)))
                Add(owner, item);
        }
    }
}
