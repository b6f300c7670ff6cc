/*
 * Entity Framework object context for the contact database, together with its Contact entity. The
 * context connects through a config name, a connection string or an existing EntityConnection. It
 * exposes contacts through a cached query, queues new contacts for insert, and calls the
 * GetContacts function import that ContactController feeds with criteria from SearchHelper.
 * Contact properties notify the change tracker before and after each write, so modified entities
 * get saved.
 */
using System;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Website.Models
{
    public partial class ContactManagerEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Resolves the connection from the ContactManagerEntities entry in the application config,
        /// and every constructor uses ContactManagerEntities as the default container name.
        /// </summary>
        public ContactManagerEntities()
            : base("name=ContactManagerEntities", "ContactManagerEntities")
        {
        }

        /// <summary>
        /// Takes either a full entity connection string or a name=... reference like the one the
        /// first constructor uses.
        /// </summary>
        public ContactManagerEntities(string connectionString)
            : base(connectionString, "ContactManagerEntities")
        {
        }

        /// <summary>
        /// Builds the context on an EntityConnection that already exists.
        /// </summary>
        public ContactManagerEntities(EntityConnection connection)
            : base(connection, "ContactManagerEntities")
        {
        }

        #endregion

        #region ObjectSet Properties
    
        /// <summary>
        /// Null until ContactSet is first read.
        /// </summary>
        private ObjectQuery<Contact> _ContactSet;

        public ObjectQuery<Contact> ContactSet
        {
            get
            {
                // Creates the query once per context and returns the same instance after that, and
                // the query only runs when enumerated.
                if (_ContactSet == null)
                {
                    _ContactSet = CreateQuery<Contact>("[ContactSet]");
                }
                return _ContactSet;
            }
        }

        #endregion
        #region AddTo Methods
    
        public void AddToContactSet(Contact contact)
        {
            // Attaches the contact in the Added state, and it is inserted on the next SaveChanges.
            base.AddObject("ContactSet", contact);
        }

        #endregion
        #region Function Imports
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectResult<Contact> GetContacts(string criteria)
        {
            ObjectParameter criteriaParameter;
            // A null criteria still gets a parameter, typed as string, so the function receives a
            // null value rather than no argument.
            if (criteria != null)
            {
                criteriaParameter = new ObjectParameter("criteria", criteria);
            }
            else
            {
                criteriaParameter = new ObjectParameter("criteria", typeof(string));
            }

            // Executes the store function mapped as GetContacts, and the ObjectResult it returns
            // can be enumerated only once, while the context is open.
            return base.ExecuteFunction<Contact>("GetContacts", criteriaParameter);
        }
        #endregion
    }
    

    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ContactManagerModel", Name="Contact")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Contact : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Contact object.
        /// </summary>
        /// <param name="id">Initial value of ID.</param>
        /// <param name="firstName">Initial value of the FirstName property.</param>
        /// <param name="lastName">Initial value of the LastName property.</param>
        /// <param name="phone">Initial value of the Phone property.</param>
        /// <param name="email">Initial value of the Email property.</param>
        public static Contact CreateContact(global::System.Int32 id, global::System.String firstName, global::System.String lastName, global::System.String phone, global::System.String email)
        {
            // Fills every non-nullable property at creation, with ID as the entity key.
            Contact contact = new Contact();
            contact.ID = id;
            contact.FirstName = firstName;
            contact.LastName = lastName;
            contact.Phone = phone;
            contact.Email = email;
            return contact;
        }

        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                // ReportPropertyChanging and ReportPropertyChanged bracket the write so the state
                // manager records the change and marks the entity Modified.
                this.ReportPropertyChanging("ID");
                _ID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }
        private global::System.Int32 _ID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                this.ReportPropertyChanging("FirstName");
                // Passing false marks the value non-nullable, so assigning null throws instead of
                // storing it.
                _FirstName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("FirstName");
            }
        }
        private global::System.String _FirstName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                this.ReportPropertyChanging("LastName");
                // Same null rule and change reporting as FirstName.
                _LastName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("LastName");
            }
        }
        private global::System.String _LastName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                this.ReportPropertyChanging("Phone");
                // Same null rule and change reporting as FirstName.
                _Phone = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Phone");
            }
        }
        private global::System.String _Phone;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Email
        {
            get
            {
                return _Email;
            }
            set
            {
                this.ReportPropertyChanging("Email");
                // Same null rule and change reporting as FirstName.
                _Email = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Email");
            }
        }
        private global::System.String _Email;

        #endregion

    
    }

    #endregion

    
}
