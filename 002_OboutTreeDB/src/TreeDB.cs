/*
 * Stores tree nodes in a database table, one row per node, with columns for id, parent id, HTML,
 * icon, level, expanded flag and position. TreeDB holds the provider name, connection string,
 * table name and a FieldCollection that maps each standard field to a column name, a type ("text",
 * "unicode" or "numeric") and a current value, plus any extra columns. A caller fills the field
 * values and Ignore flags, then calls ExecuteEvent, which opens a connection, runs AddNode,
 * EditNode, RemoveNode, UpdateLevel or MoveNode on it, closes it and returns the integer result as
 * a string. Each operation first calls Init to copy the column names and types into private
 * fields, then builds SQL text by concatenation, quoting values by type or checking them with
 * NumericLiteral. TestConnection checks the connection, the table and the configured columns and
 * reports the outcome as a message.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;

namespace Obout.Tree_DB
{
    /// <summary>
    /// Database object for the Tree control.
    /// </summary>
    public class TreeDB
    {
        /// <summary>
        /// The options for the EventType property.
        /// </summary>
        public enum EventTypes { Add, Remove, Edit, UpdateLevel, MoveNode };
        /// <summary>
        /// The standard fields for the tree table in database
        /// </summary>
        public enum StandardFields { ID, ParentID, HTMLValue, Icon, Level, Expanded, NodePosition };

        /// <summary>
        /// The connection string for the TreeDB object.
        /// This must be set in order to make the object work.
        /// </summary>
        private string _ConnectionString = null;
        /// <summary>
        /// Invariant provider name passed to DbProviderFactories.GetFactory; the parameterless
        /// constructor sets it to "System.Data.OleDb".
        /// </summary>
        private string _ProviderName = null;
        /// <summary>
        /// Spliced directly into every SQL statement; the parameterless constructor sets it to
        /// "tree".
        /// </summary>
        private string _TableName = null;
        /// <summary>
        /// Shared by ExecuteEvent, TestConnection, the private operations and GetRootID. The
        /// operations only attach commands to it, so it must already be open, which ExecuteEvent
        /// does before dispatching.
        /// </summary>
        private DbConnection Connection = null;
        /// <summary>
        /// Used only by the parameterless ExecuteEvent overload; defaults to Add.
        /// </summary>
        private EventTypes _EventType = EventTypes.Add;
        /// <summary>
        /// When true, AddNode, RemoveNode and UpdateLevel keep a per-parent position column up to
        /// date, and MoveNode does nothing unless it is true.
        /// </summary>
        private bool _KeepNodePosition = false;

        /// <summary>
        /// Column names copied from Fields by Init. The SQL builders read these copies, not Fields,
        /// so they reflect Fields only as of the last Init call.
        /// </summary>
        private string NodeIdField = null;
        private string NodeParentField = null;
        private string NodeHtmlField = null;
        private string NodeIconField = null;
        private string NodeLevelIndexField = null;
        private string NodeExpandedField = null;
        private string NodePositionField = null;

        /// <summary>
        /// Column types copied by Init. "text" produces a quoted literal, "unicode" produces an
        /// N-prefixed quoted literal, and any other value makes the value go through NumericLiteral
        /// unquoted.
        /// </summary>
        private string NodeIdFieldType = null;
        private string NodeParentFieldType = null;
        private string NodeHtmlFieldType = null;
        private string NodeIconFieldType = null;
        private string NodeLevelIndexFieldType = null;
        private string NodeExpandedFieldType = null;
        private string NodePositionFieldType = null;

        /// <summary>
        /// Built up by TestConnection and returned as its result; it is reset to empty at the start
        /// of each test.
        /// </summary>
        private string sConnectionErrorMessage = null;

        /// <summary>
        /// Created by the field initializer, so the constructors can index it before their bodies
        /// assign column names.
        /// </summary>
        private FieldCollection _Fields = new FieldCollection();

        /// <summary>
        /// Creates a new TreeDB object.
        /// </summary>
        public TreeDB(string ProviderName, string ConnectionString)
            : this()
        {
            // The chained this() call has already set the defaults, so only these two values are
            // overridden here.
            this.ProviderName = ProviderName;
            this.ConnectionString = ConnectionString;
        }
        /// <summary>
        /// The connection string stays null until the property is set, and it must be set before
        /// TestConnection or ExecuteEvent.
        /// </summary>
        public TreeDB(string ProviderName)
            : this()
        {
            this.ProviderName = ProviderName;
        }
        public TreeDB()
        {
            // Every standard column starts with a default name and the type "text". Callers change
            // them through Fields before testing or executing, because Init reads them only at
            // that point.
            TableName = "tree";
            ProviderName = "System.Data.OleDb";
            Fields[StandardFields.ID].SetProperties("NodeID", "text");
            Fields[StandardFields.ParentID].SetProperties("ParentID", "text");
            Fields[StandardFields.HTMLValue].SetProperties("NodeHTML", "text");
            Fields[StandardFields.Icon].SetProperties("NodeIcon", "text");
            Fields[StandardFields.Level].SetProperties("NodeLevel", "text");
            Fields[StandardFields.Expanded].SetProperties("Expanded", "text");
            Fields[StandardFields.NodePosition].SetProperties("NodePosition", "text");

            // Positions are off by default, so MoveNode is a no-op and no position column is
            // written unless this is turned on.
            KeepNodePosition = false;
        }

        private void Init()
        {
            // Takes a snapshot of the current Fields configuration. Each operation and
            // TestConnection calls this first, so renaming a column in Fields between calls takes
            // effect on the next call.
            NodeIdField = Fields[StandardFields.ID].DbFieldName;
            NodeParentField = Fields[StandardFields.ParentID].DbFieldName;
            NodeHtmlField = Fields[StandardFields.HTMLValue].DbFieldName;
            NodeIconField = Fields[StandardFields.Icon].DbFieldName;
            NodeLevelIndexField = Fields[StandardFields.Level].DbFieldName;
            NodeExpandedField = Fields[StandardFields.Expanded].DbFieldName;
            NodePositionField = Fields[StandardFields.NodePosition].DbFieldName;

            NodeIdFieldType = Fields[StandardFields.ID].DbFieldType;
            NodeParentFieldType = Fields[StandardFields.ParentID].DbFieldType;
            NodeHtmlFieldType = Fields[StandardFields.HTMLValue].DbFieldType;
            NodeIconFieldType = Fields[StandardFields.Icon].DbFieldType;
            NodeLevelIndexFieldType = Fields[StandardFields.Level].DbFieldType;
            NodeExpandedFieldType = Fields[StandardFields.Expanded].DbFieldType;
            NodePositionFieldType = Fields[StandardFields.NodePosition].DbFieldType;
        }
        private DbProviderFactory GetDbFactory()
        {
            // Resolves the provider from ProviderName on every call, because each operation and
            // GetRootID asks for its own factory.
            try
            {
                string providerName = this.ProviderName;
                DbProviderFactory oFactory = DbProviderFactories.GetFactory(providerName);
                return oFactory;
            }
            catch (DbException)
            {
                // A DbException thrown here is replaced by a plain Exception whose message points
                // at ProviderName, and the inner exception is not kept.
                throw new Exception("An exception has occured while creating thedatabase provider factory. Please check the ProviderName");
            }
        }
        /// <summary>
        /// Tests the connection.
        /// </summary>
        /// <returns>Returns a message about the result of the connection test.</returns>
        public string TestConnection()
        {
            // Calls GetFactory directly rather than through GetDbFactory, so whatever it throws
            // for a bad provider name reaches the caller unwrapped.
            string providerName = this.ProviderName;
            DbProviderFactory oFactory = DbProviderFactories.GetFactory(providerName);

            // The final success check compares this to string.Empty, so it must start empty on
            // every call.
            sConnectionErrorMessage = "";
            try
            {
                // Stored in the shared field, so a later ExecuteEvent call replaces it with a
                // fresh connection.
                Connection = oFactory.CreateConnection();
                Connection.ConnectionString = this.ConnectionString;
                Connection.Open();
            }
            catch (Exception e)
            {
                if (Connection.State == ConnectionState.Open)
                {
                    Connection.Close();
                }
                // On a bad connection the method returns at once and never checks the table or the
                // columns.
                sConnectionErrorMessage = "Incorrect connection string.\n" + e.Message;
                return (sConnectionErrorMessage);
            }

            // if connection string is OK but table name is wrong, return
            string sSQL = "SELECT TOP 1 * FROM " + TableName;
            DbDataReader dr;
            // Any failure of this query, whether from a wrong table name or from a provider that
            // rejects the TOP syntax, is reported as a wrong table name.
            DbCommand cmd = oFactory.CreateCommand();
            cmd.CommandText = sSQL;
            cmd.Connection = Connection;

            try
            {
                // Only the reader's schema, meaning column names and CLR types, is used below.
                // Rows are never read, so an empty table still passes.
                dr = cmd.ExecuteReader();
            }
            catch (Exception)
            {
                if (Connection.State == ConnectionState.Open)
                {
                    Connection.Close();
                }
                // The message ends in an HTML line break, as the later column messages do, so it
                // is meant to be shown in a page.
                sConnectionErrorMessage = "Wrong table name in the \"TableName\" method. <br />";
                return (sConnectionErrorMessage);
            }

            // now it is sure that connection string and table name are correct => creation field list
            Hashtable fieldsFound = new Hashtable();
            // Three parallel tables keyed by the same seven labels: whether a column was found in
            // the result, whether its type matched, and whether a name was configured for it. The
            // labels also appear in the error messages.
            Hashtable fieldTypesOk = new Hashtable();
            Hashtable fieldsSpecified = new Hashtable();
            // Runs after the connection and table checks, so the name and type comparisons use
            // Fields as configured at this moment.
            Init();
            // Every label starts as not found and not type-matched, and only a matching column in
            // the loop sets it true.
            fieldsFound.Add("FieldName_ID", false);
            fieldsFound.Add("FieldName_Parent", false);
            fieldsFound.Add("FieldName_Html", false);
            fieldsFound.Add("FieldName_Icon", false);
            fieldsFound.Add("FieldName_LevelIndex", false);
            fieldsFound.Add("FieldName_Expanded", false);
            fieldsFound.Add("FieldName_NodePosition", false);

            fieldTypesOk.Add("FieldName_ID", false);
            fieldTypesOk.Add("FieldName_Parent", false);
            fieldTypesOk.Add("FieldName_Html", false);
            fieldTypesOk.Add("FieldName_Icon", false);
            fieldTypesOk.Add("FieldName_LevelIndex", false);
            fieldTypesOk.Add("FieldName_Expanded", false);
            fieldTypesOk.Add("FieldName_NodePosition", false);

            // A standard field whose column name is null or empty counts as not specified, so it
            // never produces a missing-column error.
            fieldsSpecified.Add("FieldName_ID", !String.IsNullOrEmpty(NodeIdField));
            fieldsSpecified.Add("FieldName_Parent", !String.IsNullOrEmpty(NodeParentField));
            fieldsSpecified.Add("FieldName_Html", !String.IsNullOrEmpty(NodeHtmlField));
            fieldsSpecified.Add("FieldName_Icon", !String.IsNullOrEmpty(NodeIconField));
            fieldsSpecified.Add("FieldName_LevelIndex", !String.IsNullOrEmpty(NodeLevelIndexField));
            fieldsSpecified.Add("FieldName_Expanded", !String.IsNullOrEmpty(NodeExpandedField));
            fieldsSpecified.Add("FieldName_NodePosition", !String.IsNullOrEmpty(NodePositionField));

            // Compares each result column name to the configured names with ordinal,
            // case-sensitive equality. The else-if chain means that if two standard fields share a
            // name, only the first in this order is marked found.
            for (int i = 0; i < dr.FieldCount; i++)
            {
                if (dr.GetName(i) == NodeIdField)
                {
                    fieldsFound["FieldName_ID"] = true;
                    fieldsSpecified["FieldName_ID"] = true;
                    // "text" and "unicode" pass only for a System.String column, and "numeric"
                    // passes for any non-string column, so a date column would also pass. Any
                    // other type string never passes. For example, an int column configured as
                    // "text" leaves the type flag false and produces a type error.
                    if (((NodeIdFieldType == "text" || NodeIdFieldType == "unicode") && dr.GetFieldType(i).ToString() == "System.String") ||
                       ((NodeIdFieldType == "numeric") && dr.GetFieldType(i).ToString() != "System.String"))
                    {
                        fieldTypesOk["FieldName_ID"] = true;
                    }
                }
                else if (dr.GetName(i) == NodeParentField)
                {
                    fieldsFound["FieldName_Parent"] = true;
                    fieldsSpecified["FieldName_Parent"] = true;
                    if (((NodeParentFieldType == "text" || NodeParentFieldType == "unicode") && dr.GetFieldType(i).ToString() == "System.String") ||
                       ((NodeParentFieldType == "numeric") && dr.GetFieldType(i).ToString() != "System.String")) { fieldTypesOk["FieldName_Parent"] = true; }
                }
                else if (dr.GetName(i) == NodeHtmlField)
                {
                    fieldsFound["FieldName_Html"] = true;
                    fieldsSpecified["FieldName_Html"] = true;
                    if (((NodeHtmlFieldType == "text" || NodeHtmlFieldType == "unicode") && dr.GetFieldType(i).ToString() == "System.String") ||
                        ((NodeHtmlFieldType == "numeric") && dr.GetFieldType(i).ToString() != "System.String")) { fieldTypesOk["FieldName_Html"] = true; }
                }
                else if (dr.GetName(i) == NodeIconField)
                {
                    fieldsFound["FieldName_Icon"] = true;
                    fieldsSpecified["FieldName_Icon"] = true;
                    if (((NodeIconFieldType == "text" || NodeIconFieldType == "unicode") && dr.GetFieldType(i).ToString() == "System.String") ||
                        ((NodeIconFieldType == "numeric") && dr.GetFieldType(i).ToString() != "System.String")) { fieldTypesOk["FieldName_Icon"] = true; }
                }
                else if (dr.GetName(i) == NodeLevelIndexField)
                {
                    fieldsFound["FieldName_LevelIndex"] = true;
                    fieldsSpecified["FieldName_LevelIndex"] = true;
                    if (((NodeLevelIndexFieldType == "text" || NodeLevelIndexFieldType == "unicode") && dr.GetFieldType(i).ToString() == "System.String") ||
                      ((NodeLevelIndexFieldType == "numeric") && dr.GetFieldType(i).ToString() != "System.String")) { fieldTypesOk["FieldName_LevelIndex"] = true; }
                }
                else if (dr.GetName(i) == NodeExpandedField)
                {
                    fieldsFound["FieldName_Expanded"] = true;
                    fieldsSpecified["FieldName_Expanded"] = true;
                    if (((NodeExpandedFieldType == "text" || NodeExpandedFieldType == "unicode") && dr.GetFieldType(i).ToString() == "System.String") ||
                        ((NodeExpandedFieldType == "numeric") && dr.GetFieldType(i).ToString() != "System.String")) { fieldTypesOk["FieldName_Expanded"] = true; }
                }
                else if (dr.GetName(i) == NodePositionField)
                {
                    fieldsFound["FieldName_NodePosition"] = true;
                    fieldsSpecified["FieldName_NodePosition"] = true;
                    if (((NodePositionFieldType == "text" || NodePositionFieldType == "unicode") && dr.GetFieldType(i).ToString() == "System.String") ||
                       ((NodePositionFieldType == "numeric") && dr.GetFieldType(i).ToString() != "System.String")) { fieldTypesOk["FieldName_NodePosition"] = true; }
                }
            }
            // The reader is closed before the message is built, so that the connection can be
            // closed at the end.
            dr.Close();

            // check if the fields corresponding to specified names are found
            foreach (DictionaryEntry i in fieldsFound)
            {
                // Reports a column that was configured but not returned by the query. Hashtable
                // enumeration order is not defined, so the messages may come in any order.
                if (((bool)fieldsSpecified[i.Key]) && (!(bool)i.Value))
                {
                    this.sConnectionErrorMessage += "Wrong field name in the \"" + i.Key + "\" method. <br />";
                }
            }

            // check if the fields corresponding to specified types are ok
            foreach (DictionaryEntry i in fieldTypesOk)
            {
                // Type errors are only reported for columns that were found, so a missing column
                // yields one name error, not a name error plus a type error.
                if (((bool)fieldsFound[i.Key]) && (!(bool)i.Value))
                {
                    this.sConnectionErrorMessage += "Wrong field type in the \"" + i.Key + "\" method. <br />";
                }
            }

            // The success text is used only when none of the name or type checks appended a
            // message.
            if (sConnectionErrorMessage == string.Empty)
            {
                sConnectionErrorMessage = "Connection is OK.";
            }

            if (Connection.State == ConnectionState.Open)
            {
                Connection.Close();
            }

            return sConnectionErrorMessage;
        }

        /// <summary>
        /// Executes the database object operations.
        /// </summary>
        /// <returns>Returns the result of the executed operation.</returns>
        public string ExecuteEvent()
        {
            // Uses the EventType property, which defaults to Add.
            return (ExecuteEvent(EventType));
        }
        /// <summary>
        /// Opens a new connection on every call and leaves it in the shared field, where the
        /// operations and GetRootID use it. The close below runs only when the operation returns
        /// normally.
        /// </summary>
        public string ExecuteEvent(EventTypes EventType)
        {
            DbProviderFactory oFactory = GetDbFactory();
            Connection = oFactory.CreateConnection();
            Connection.ConnectionString = this.ConnectionString;
            Connection.Open();

            int nResult = 0;

            // AddNode returns a new id or 1. UpdateLevel and RemoveNode return 0 when the node row
            // is missing, and the other paths return 1.
            switch (EventType)
            {
                // call specific method for each event
                case EventTypes.Add:
                    nResult = AddNode();
                    break;
                case EventTypes.Edit:
                    nResult = EditNode();
                    break;
                case EventTypes.Remove:
                    nResult = RemoveNode();
                    break;
                case EventTypes.UpdateLevel:
                    nResult = UpdateLevel();
                    break;
                case EventTypes.MoveNode:
                    nResult = MoveNode();
                    break;
                default:
                    // Reached only for an EventTypes value outside the five declared ones, for
                    // example an integer cast to the enum.
                    throw (new Exception("Event " + EventType.ToString() + " is invalid or not supported."));
            }

            if (Connection.State == ConnectionState.Open)
            {
                Connection.Close();
            }

            // The numeric result is turned into a string, so callers get "1", "0" or the new id as
            // text.
            return nResult.ToString();
        }

        #region Class CField
        /// <summary>
        /// Class CField is a class that contains the properties of a database field.
        /// </summary>
        public class CField
        {
            /// <summary>
            /// Name and type follow the same "text", "unicode" or "numeric" convention as the
            /// standard fields. Value is held as a string whatever the type. Ignore drops the
            /// column from AddNode's INSERT, and for HTMLValue it makes EditNode skip the update.
            /// </summary>
            private string _DbFieldName;
            private string _DbFieldType;
            private string _Value;
            private bool _Ignore;

            /// <summary>
            /// Creates a CField object.
            /// </summary>
            public CField()
            {
                // All strings start empty rather than null, so Value can be passed to Replace or
                // NumericLiteral without a null check unless a caller sets null.
                _DbFieldName = "";
                _DbFieldType = "";
                _Value = "";
                _Ignore = false;
            }

            /// <summary>
            /// Gets or sets the database field name.
            /// </summary>
            public string DbFieldName
            {
                get { return this._DbFieldName; }
                set { this._DbFieldName = value; }
            }
            /// <summary>
            /// Gets or sets the field type in the database.
            /// </summary>
            public string DbFieldType
            {
                get { return this._DbFieldType; }
                set { this._DbFieldType = value; }
            }
            /// <summary>
            /// Gets or sets the current value of field.
            /// </summary>
            public string Value
            {
                get { return this._Value; }
                set { this._Value = value; }
            }
            /// <summary>
            /// Gets or sets the option to ignore this field.
            /// </summary>
            public bool Ignore
            {
                get { return this._Ignore; }
                set { this._Ignore = value; }
            }
            /// <summary>
            /// Sets the the field.
            /// </summary>
            public void SetProperties(string dbFieldName, string dbFieldType)
            {
                // Changes only the name and type, so any Value or Ignore already set is kept.
                this._DbFieldName = dbFieldName;
                this._DbFieldType = dbFieldType;
            }
        }
        #endregion

        #region Class FieldCollection

        /// <summary>
        /// The Class FieldCollection his a class that contains all fields of a tree table.
        /// </summary>
        public class FieldCollection
        {
            /// <summary>
            /// Holds the seven standard fields keyed by StandardFields values and the extra fields
            /// keyed by their name strings. Both indexers read this one table, and an enum key
            /// never equals a string key.
            /// </summary>
            private Hashtable _innerList = new Hashtable();
            ///<summary>
            /// Indexer accepting StandardFields enum.
            ///</summary>
            public CField this[StandardFields oKey]
            {
                // The constructor adds all seven enum keys, so this never returns null for a
                // declared StandardFields value.
                get { return ((CField)this._innerList[oKey]); }
            }

            /// <summary>
            /// The extra fields in the order they were added. AddNode appends them after the
            /// standard columns in the same order in both the column list and the value list, and
            /// EditNode appends them to its SET clause.
            /// </summary>
            internal ArrayList AdditionalData = new ArrayList();

            /// <summary>
            /// Set true by either Add overload and never reset in this file. Once any extra field
            /// exists, every AddNode and EditNode call includes all of them.
            /// </summary>
            internal bool UseAdditionalData = false;

            ///<summary>
            /// Indexer accepting a field name as key.
            ///</summary>
            public CField this[string oKey]
            {
                // Returns null for a name that was not added through Add. Standard fields are not
                // reachable by their column name here.
                get { return ((CField)this._innerList[oKey]); }
            }

            /// <summary>
            /// Creates an Field Collection
            /// </summary>
            public FieldCollection()
            {
                // Gives each standard field an empty CField, so the indexer always returns an
                // object that the constructor can configure.
                this._innerList.Add(StandardFields.ID, new CField());
                this._innerList.Add(StandardFields.ParentID, new CField());
                this._innerList.Add(StandardFields.HTMLValue, new CField());
                this._innerList.Add(StandardFields.Icon, new CField());
                this._innerList.Add(StandardFields.Level, new CField());
                this._innerList.Add(StandardFields.Expanded, new CField());
                this._innerList.Add(StandardFields.NodePosition, new CField());
            }
            /// <summary>
            /// Adds a field in the Fields collection. 
            /// <b>The field will be added AFTER standard fields</b> (ids, etc) in the insert query. 
            /// </summary>
            /// <param name="FieldName">Name of the field</param>
            /// <param name="FieldType">Value for the FieldType parameter (numeric or text)</param>
            public void Add(string FieldName, string FieldType)
            {
                // The value starts empty, so a "numeric" extra field left unset makes
                // NumericLiteral throw when AddNode or EditNode runs.
                CField fd = new CField();
                fd.DbFieldName = FieldName;
                fd.DbFieldType = FieldType;
                fd.Value = "";
                // Hashtable.Add throws on a duplicate name before the list is touched, so a second
                // Add with the same name leaves AdditionalData unchanged.
                this._innerList.Add(FieldName, fd);
                AdditionalData.Add(fd);
                UseAdditionalData = true;
            }
            /// <summary>
            /// Adds a field in the Fields collection with a specified data value. 
            /// <b>The field will be added AFTER standard fields</b> (ids, etc) in the insert query. 
            /// </summary>
            /// <param name="FieldName">Name of the field</param>
            /// <param name="Type">Value for the FieldType parameter (numeric or text)</param>
            /// <param name="Data">Value for the Value parameter</param>
            public void Add(string FieldName, string Type, string Data)
            {
                // Same as the other overload but with an initial value. A "numeric" value is only
                // checked by NumericLiteral when SQL is built.
                CField fd = new CField();
                fd.DbFieldName = FieldName;
                fd.DbFieldType = Type;
                fd.Value = Data;
                this._innerList.Add(FieldName, fd);
                AdditionalData.Add(fd);
                UseAdditionalData = true;
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets the table name.
        /// </summary>
        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }
        /// <summary>
        /// Gets or sets the collection of fields defined in the Fields class.
        /// </summary>
        public FieldCollection Fields
        {
            get { return this._Fields; }
            // Replacing the collection drops the constructor's column names and types. A new
            // FieldCollection has empty names and types, so every standard field would need
            // configuring again.
            set { this._Fields = value; }
        }
        /// <summary>
        /// Gets or sets the database object event type.
        /// </summary>
        public EventTypes EventType
        {
            get { return this._EventType; }
            set { this._EventType = value; }
        }
        /// <summary>
        /// Gets or sets the connection string that is used in from page. 
        /// </summary>
        public string ConnectionString
        {
            get { return this._ConnectionString; }
            set { this._ConnectionString = value; }
        }
        public string ProviderName
        {
            get { return this._ProviderName; }
            // Read by GetDbFactory and TestConnection each time a factory is needed, so changing
            // it affects the next call.
            set { this._ProviderName = value; }
        }
        /// <summary>
        /// Gets or sets the value that tells if the position of the node should be held after an operation (full update)
        /// </summary>
        public bool KeepNodePosition
        {
            get { return this._KeepNodePosition; }
            // Also decides whether MoveNode does anything at all.
            set { this._KeepNodePosition = value; }
        }

        #region Database methods

        /// <summary>
        /// Adds a new node in the database.
        /// </summary>
        /// <returns>Returns the id of the new added node - if operation successfuly completed.</returns>
        private int AddNode()
        {
            // Runs inside ExecuteEvent, which has already opened Connection. Init must run before
            // any column name is used.
            DbProviderFactory oFactory = GetDbFactory();
            Init();

            // Array order is fixed: 0 parent, 1 id, 2 HTML, 3 icon, 4 expanded. The level is not
            // taken from Fields, because it is computed in SQL from the parent row.
            string[] Nodes = { Fields[StandardFields.ParentID].Value, Fields[StandardFields.ID].Value, Fields[StandardFields.HTMLValue].Value, Fields[StandardFields.Icon].Value, Fields[StandardFields.Expanded].Value };
            // A parent value beginning with "root_" is replaced by the id of the row that has a
            // null parent, when one exists.
            Nodes[0] = GetRootID(Nodes[0]);
            // The position column has no Ignore flag read here; it is written only when
            // KeepNodePosition is true.
            bool Ignoreparent = Fields[StandardFields.ParentID].Ignore;
            bool Ignoreid = Fields[StandardFields.ID].Ignore;
            bool Ignorehtml = Fields[StandardFields.HTMLValue].Ignore;
            bool Ignoreicon = Fields[StandardFields.Icon].Ignore;
            bool Ignorelevel = Fields[StandardFields.Level].Ignore;
            bool Ignoreexpanded = Fields[StandardFields.Expanded].Ignore;

            StringCollection FieldNames = null, FieldTypes = null, FieldValues = null;
            // Copies the extra fields into three parallel collections, so index j refers to the
            // same field in names, types and values.
            if (Fields.UseAdditionalData)
            {
                CField[] oFields;
                oFields = (CField[])Fields.AdditionalData.ToArray(typeof(CField));

                FieldNames = new StringCollection();
                FieldTypes = new StringCollection();
                FieldValues = new StringCollection();
                for (int j = 0; j < oFields.Length; j++)
                {
                    FieldNames.Add(oFields[j].DbFieldName);
                    FieldTypes.Add(oFields[j].DbFieldType);
                    FieldValues.Add(oFields[j].Value);
                }
            }

            // Starts at -1 so that after the increment a parent with no children gives position 0.
            int NodePos = -1;
            if (KeepNodePosition)
            {
                // Finds the highest position among the new node's future siblings. For example,
                // siblings at 0, 1 and 2 give Max 2 and NodePos 3, while no siblings gives NULL,
                // which ToString turns into an empty string, so NodePos stays -1 and becomes 0.
                string sSql = "SELECT Max( " + NodePositionField + " ) AS NODEPOSITION FROM " + TableName + " WHERE " + NodeParentField + "=" + ((NodeParentFieldType == "text" || NodeParentFieldType == "unicode") ? (NodeParentFieldType == "unicode" ? "N" : "") + "'" + Nodes[0].Replace("'", "''") + "'" : NumericLiteral(Nodes[0]));
                DbCommand cmd = oFactory.CreateCommand();
                cmd.CommandText = sSql;
                cmd.Connection = Connection;
                DbDataReader dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    if (dr.GetValue(0).ToString() != string.Empty)
                    {
                        // GetInt32 needs the position column to come back as a 32-bit integer.
                        NodePos = dr.GetInt32(0);
                    }
                }

                dr.Close();
            }
            NodePos++;

            // Every included column is followed by ", ", and the trailing separator is trimmed
            // below, so any set of Ignore flags yields a valid list.
            string sSQL = "INSERT INTO " + TableName + "(" +
            (Ignoreparent ? "" : NodeParentField + ", ") +
            (Ignoreid ? "" : NodeIdField + ", ") +
            (Ignorehtml ? "" : NodeHtmlField + ", ") +
            (Ignoreicon ? "" : NodeIconField + ", ") +
            (Ignorelevel ? "" : NodeLevelIndexField + ", ") +
            (Ignoreexpanded ? "" : NodeExpandedField + ", ") +
            (KeepNodePosition ? NodePositionField + ", " : "");
            if (Fields.UseAdditionalData)
            {
                foreach (string s in FieldNames)
                {
                    sSQL += s + ", ";
                }
            }

            if (sSQL.EndsWith(", "))
            {
                sSQL = sSQL.Substring(0, sSQL.Length - 2);
            }

            // The value list must follow the column list order exactly: parent, id, HTML, icon,
            // level, expanded, position, then the extras. It is built with the same flags for that
            // reason.
            sSQL += ") SELECT " +
                (Ignoreparent ? "" : ((NodeParentFieldType == "text" || NodeParentFieldType == "unicode") ? (NodeParentFieldType == "unicode" ? "N" : "") + "'" + Nodes[0].Replace("'", "''") + "'" : NumericLiteral(Nodes[0])) + ", ") +
                (Ignoreid ? "" : ((NodeIdFieldType == "text" || NodeIdFieldType == "unicode") ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + Nodes[1].Replace("'", "''") + "'" : NumericLiteral(Nodes[1])) + ", ") +
                (Ignorehtml ? "" : ((NodeHtmlFieldType == "text" || NodeHtmlFieldType == "unicode") ? (NodeHtmlFieldType == "unicode" ? "N" : "") + "'" + Nodes[2].Replace("'", "''") + "'" : NumericLiteral(Nodes[2])) + ", ") +
                (Ignoreicon ? "" : ((NodeIconFieldType == "text" || NodeIconFieldType == "unicode") ? (NodeIconFieldType == "unicode" ? "N" : "") + "'" + Nodes[3].Replace("'", "''") + "'" : NumericLiteral(Nodes[3])) + ", ") +
                (Ignorelevel ? "" : (NodeLevelIndexField + " + 1, ")) +
                (Ignoreexpanded ? "" : (NodeExpandedFieldType == "text" || NodeExpandedFieldType == "unicode" ? (NodeExpandedFieldType == "unicode" ? "N" : "") + "'" + Nodes[4].Replace("'", "''") + "'" : NumericLiteral(Nodes[4])) + ", ") +
                (KeepNodePosition ? NodePos + ", " : "");
            if (Fields.UseAdditionalData)
            {
                for (int j = 0; j < FieldTypes.Count; j++)
                {
                    sSQL += (FieldTypes[j] == "text" || FieldTypes[j] == "unicode" ? (FieldTypes[j] == "unicode" ? "N" : "") + "'" + FieldValues[j].Replace("'", "''") + "'" : NumericLiteral(FieldValues[j])) + ", ";
                }
            }

            if (sSQL.EndsWith(", "))
            {
                sSQL = sSQL.Substring(0, sSQL.Length - 2);
            }

            // Turns the statement into INSERT ... SELECT over the parent's own row. The parent
            // value is compared with the id column, so it is quoted by the id type, and if no row
            // has that id, nothing is inserted.
            sSQL += " FROM " + TableName + " WHERE " + NodeIdField + " = " +
                (NodeIdFieldType == "text" || NodeIdFieldType == "unicode" ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + Nodes[0].Replace("'", "''") + "'" : NumericLiteral(Nodes[0]));

            DbCommand cmd1 = oFactory.CreateCommand();
            cmd1.Connection = Connection;
            cmd1.CommandText = sSQL;
            // The number of affected rows is not checked, so a missing parent still goes on to the
            // return below.
            cmd1.ExecuteNonQuery();

            // When the id column was left out, the database supplies it, and the largest id in the
            // table is returned as the new id, or -1 for an empty result. The Ignore flags are not
            // cleared on this path and stay set for the next call.
            if (Ignoreid)
            {
                // return the id of the newly added node
                int nOutResult = -1;
                sSQL = "SELECT Max( " + NodeIdField + " ) AS NewID FROM " + TableName;

                DbCommand cmd = oFactory.CreateCommand();
                cmd.CommandText = sSQL;
                cmd.Connection = Connection;

                DbDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    if (dr.GetValue(0).ToString() != string.Empty)
                    {
                        nOutResult = dr.GetInt32(0);
                    }
                }
                dr.Close();
                return nOutResult;
            }
            else
            {
                // return success
                RefreshIgnoreFields();
                // With an explicit id, the caller already knows it, so only success is reported
                // after clearing the Ignore flags.
                return 1;
            }
        }
        /// <summary>
        /// Edits an existing node of the database.
        /// </summary>
        /// <returns>Returns 1 - if operation successfuly completed.</returns>
        private int EditNode()
        {
            // Runs on the connection that ExecuteEvent opened, after Init refreshes the column
            // names.
            DbProviderFactory oFactory = GetDbFactory();
            Init();

            // Index 0 is the id of the node to edit, and index 1 is its new HTML. An id starting
            // with "root_" is mapped to the root row's id.
            string[] Nodes = { Fields[StandardFields.ID].Value, Fields[StandardFields.HTMLValue].Value };
            Nodes[0] = GetRootID(Nodes[0]);
            StringCollection FieldNames = null, FieldTypes = null, FieldValues = null;
            // The extra fields are collected in the same parallel form as in AddNode, so each one
            // becomes a "name = value" pair.
            if (Fields.UseAdditionalData)
            {
                CField[] oFields;
                oFields = (CField[])Fields.AdditionalData.ToArray(typeof(CField));

                FieldNames = new StringCollection();
                FieldTypes = new StringCollection();
                FieldValues = new StringCollection();
                for (int j = 0; j < oFields.Length; j++)
                {
                    FieldNames.Add(oFields[j].DbFieldName);
                    FieldTypes.Add(oFields[j].DbFieldType);
                    FieldValues.Add(oFields[j].Value);
                }
            }

            bool Ignore = Fields[StandardFields.HTMLValue].Ignore;
            // With HTML ignored, nothing is updated, not even the extra fields, and the Ignore
            // flags are not cleared.
            if (Ignore)
            {
                return 1;
            }
            // The HTML assignment always comes first and each extra field follows with its own
            // separator. Trimming the final ", " keeps the SET list valid with or without extras.
            string sSQL = "UPDATE " + TableName + " SET " + NodeHtmlField + " = " +
                        (NodeHtmlFieldType == "text" || NodeHtmlFieldType == "unicode" ? (NodeHtmlFieldType == "unicode" ? "N" : "") + "'" + Nodes[1].Replace("'", "''") + "'" : NumericLiteral(Nodes[1])) + ", ";
            if (Fields.UseAdditionalData)
            {
                for (int j = 0; j < FieldNames.Count; j++)
                {
                    sSQL += FieldNames[j] + " = " +
                            (FieldTypes[j] == "text" || FieldTypes[j] == "unicode" ? (FieldTypes[j] == "unicode" ? "N" : "") + "'" + FieldValues[j].Replace("'", "''") + "'" : NumericLiteral(FieldValues[j])) + ", ";
                }
            }

            if (sSQL.EndsWith(", "))
            {
                sSQL = sSQL.Substring(0, sSQL.Length - 2);
            }

            // Matching on the id column alone means an id with no row updates nothing, and the
            // result is still 1.
            sSQL += " WHERE " + NodeIdField + " = " +
                (NodeIdFieldType == "text" || NodeIdFieldType == "unicode" ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + Nodes[0].Replace("'", "''") + "'" : NumericLiteral(Nodes[0]));

            DbCommand cmd = oFactory.CreateCommand();
            cmd.Connection = Connection;
            cmd.CommandText = sSQL;
            cmd.ExecuteNonQuery();

            RefreshIgnoreFields();
            return 1;
        }
        /// <summary>
        /// Removes an existing node from the database.
        /// </summary>
        /// <returns>Returns 1 - if operation successfuly completed.</returns>
        private int RemoveNode()
        {
            // Runs on the connection that ExecuteEvent opened.
            DbProviderFactory oFactory = GetDbFactory();
            Init();

            // The id is used as given, without root mapping, so a "root_" value is matched
            // literally.
            string Id = Fields[StandardFields.ID].Value;
            string IDs = "";

            // Reads the node's parent and position first, so later siblings can be moved up. If
            // the node row does not exist, the method returns 0 and deletes nothing.
            if (KeepNodePosition)
            {
                string sSql = "SELECT " + NodeIdField + ", " + NodeParentField + ", " + NodePositionField + " FROM " + TableName + " WHERE " + NodeIdField + " = " + ((NodeIdFieldType == "text" || NodeIdFieldType == "unicode") ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + Id.Replace("'", "''") + "'" : NumericLiteral(Id));
                DbCommand cmd = oFactory.CreateCommand();
                cmd.CommandText = sSql;
                cmd.Connection = Connection;
                string ParentId = "";
                string Position = "";
                DbDataReader dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    ParentId = dr.GetValue(1).ToString();
                    Position = dr.GetValue(2).ToString();
                }
                else { return 0; }
                dr.Close();

                // Closes the gap left by the removed node. For example, siblings at 0, 1, 2 and 3
                // with the node at 1 leave the others at 0, 1 and 2. The parent and position
                // values come from the row just read and are spliced in as read.
                sSql = "UPDATE " + TableName + " SET " + NodePositionField + " = " + NodePositionField + "-1 WHERE " + NodeParentField + " = " + ((NodeParentFieldType == "text" || NodeParentFieldType == "unicode") ? (NodeParentFieldType == "unicode" ? "N" : "") + "'" + ParentId.Replace("'", "''") + "'" : ParentId) + " AND " + NodePositionField + " > " +
                    Position;
                cmd = oFactory.CreateCommand();
                cmd.Connection = Connection;
                cmd.CommandText = sSql;
                cmd.ExecuteNonQuery();
            }

            // IDs holds a comma-separated list of SQL literals for the current set of rows to
            // delete, starting with the node itself.
            if (NodeIdFieldType == "text" || NodeIdFieldType == "unicode")
            {
                if (NodeIdFieldType == "unicode") { IDs += " N"; }
                IDs += "'" + Id.Replace("'", "''") + "'";
            }
            else { IDs = IDs + NumericLiteral(Id); }

            // The node is deleted first. Its children still hold its id in their parent column, so
            // the loop below can still find them.
            string sSQL = "DELETE FROM " + TableName + " WHERE " + NodeIdField + " IN (" + IDs + ")";
            DbCommand cmd1 = oFactory.CreateCommand();
            cmd1.Connection = Connection;
            cmd1.CommandText = sSQL;
            cmd1.ExecuteNonQuery();

            // Deletes the subtree one generation at a time. For example, A is deleted, then its
            // children B and C, then B's child D, and the loop stops when a pass finds no
            // children.
            do
            {
                sSQL = "SELECT " + NodeIdField + " FROM " + TableName + " WHERE " + NodeParentField + " IN (" + IDs + ")";
                DbCommand cmd3 = oFactory.CreateCommand();
                cmd3.CommandText = sSQL;
                cmd3.Connection = Connection;
                DbDataReader dr1 = cmd3.ExecuteReader();
                IDs = "";
                while (dr1.Read())
                {
                    string sTemp = null;
                    if (IDs != "") { IDs += ", "; }
                    if (NodeIdFieldType == "text" || NodeIdFieldType == "unicode")
                    {
                        // Text ids are read with GetString and numeric ids with GetInt32, so the
                        // id column type must match the configured type.
                        sTemp = dr1.GetString(0);
                        if (NodeIdFieldType == "unicode") { IDs += " N"; }
                        IDs += "'" + sTemp.Replace("'", "''") + "'";
                    }
                    else
                    {
                        sTemp = dr1.GetInt32(0).ToString();
                        IDs = IDs + sTemp;
                    }
                }
                dr1.Close();

                // Skipping the delete when no children were found keeps an empty "IN ()" list out
                // of the SQL, and the same empty list ends the loop.
                if (IDs != "")
                {
                    sSQL = "DELETE FROM " + TableName + " WHERE " + NodeIdField + " IN (" + IDs + ")";
                    DbCommand cmd2 = oFactory.CreateCommand();
                    cmd2.Connection = Connection;
                    cmd2.CommandText = sSQL;
                    cmd2.ExecuteNonQuery();
                }
            } while (IDs != "");

            // Runs only after the whole subtree is gone; the early return of 0 above skips it.
            RefreshIgnoreFields();
            return 1;
        }
        /// <summary>
        /// Moves an node among the existing nodes of the database.
        /// </summary>
        /// <returns>Returns 1 - if operation successfuly completed.</returns>
        private int MoveNode()
        {
            // The factory is created before the position check, so an unknown provider fails even
            // when positions are off.
            DbProviderFactory oFactory = GetDbFactory();
            // Without positions there is nothing to change, so the method returns before Init and
            // before clearing the Ignore flags.
            if (!KeepNodePosition) return 1;
            Init();

            string sSql = null;
            DbCommand cmd = null;
            string ParentId = Fields[StandardFields.ParentID].Value;

            // A parent value beginning with "root_" is mapped to the root row's id before it is
            // used as an id below.
            ParentId = GetRootID(ParentId);

            string Id = Fields[StandardFields.ID].Value;

            // Subtracts one from the position of the single row whose id equals ParentId, and only
            // when both ParentId and Id are non-empty.
            if (ParentId != string.Empty && Id != string.Empty)
            {
                // remove node from his original position
                sSql = "UPDATE " + TableName + " SET " + NodePositionField + " = " + NodePositionField + "-1 WHERE " +
                    NodeIdField + " = " + ((NodeIdFieldType == "text" || NodeIdFieldType == "unicode") ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + ParentId.Replace("'", "''") + "'" : NumericLiteral(ParentId));
                cmd = oFactory.CreateCommand();
                cmd.Connection = Connection;
                cmd.CommandText = sSql;
                cmd.ExecuteNonQuery();
            }

            // Adds one to the moved node's own position, so a node at position 2 ends at 3. No
            // other sibling positions are changed here.
            if (Id != string.Empty)
            {
                // add to the new position
                sSql = "UPDATE " + TableName + " SET " + NodePositionField + " = " + NodePositionField + "+1 WHERE " +
                    NodeIdField + " = " + ((NodeIdFieldType == "text" || NodeIdFieldType == "unicode") ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + Id.Replace("'", "''") + "'" : NumericLiteral(Id));
                cmd = oFactory.CreateCommand();
                cmd.Connection = Connection;
                cmd.CommandText = sSql;
                cmd.ExecuteNonQuery();
            }

            RefreshIgnoreFields();
            return 1;
        }
        /// <summary>
        /// Updates the level of the nodes of the database.
        /// </summary>
        /// <returns>Returns 1 - if operation successfuly completed.</returns>
        private int UpdateLevel()
        {
            // Moves node Id under ParentId, sets its level to the parent's level plus one and
            // refreshes all descendant levels. With positions on, it also puts the node last among
            // its new siblings.
            Init();
            DbProviderFactory oFactory = GetDbFactory();

            string ParentId = Fields[StandardFields.ParentID].Value;
            ParentId = GetRootID(ParentId);

            // The node id is used as given, while the new parent goes through root mapping.
            string Id = Fields[StandardFields.ID].Value;
            string sSQL;
            DbCommand cmd;

            // remove the node from his original position
            if (KeepNodePosition)
            {
                // Reads the node's current parent and position. If the row does not exist, the
                // method returns 0 before changing anything.
                string sSql = "SELECT " + NodeIdField + ", " + NodeParentField + ", " + NodePositionField + " FROM " + TableName +
                    " WHERE " + NodeIdField + " = " + ((NodeIdFieldType == "text" || NodeIdFieldType == "unicode") ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + Id.Replace("'", "''") + "'" : NumericLiteral(Id));
                cmd = oFactory.CreateCommand();
                cmd.CommandText = sSql;
                cmd.Connection = Connection;
                string cParentId = "";
                string cPosition = "";
                DbDataReader dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    cParentId = dr.GetValue(1).ToString();
                    cPosition = dr.GetValue(2).ToString();
                }
                else { return 0; }
                dr.Close();

                // Closes the gap under the old parent before the new position is read, so moving
                // within the same parent also works. For example, with siblings at 0, 1 and 2 and
                // the node at 1, the sibling at 2 becomes 1, Max gives 1 and the node ends at 2.
                sSql = "UPDATE " + TableName + " SET " + NodePositionField + " = " + NodePositionField + "-1 WHERE " + NodeParentField +
                    " = " + ((NodeParentFieldType == "text" || NodeParentFieldType == "unicode") ? (NodeParentFieldType == "unicode" ? "N" : "") + "'" + cParentId.Replace("'", "''") + "'" : cParentId) + " AND " +
                    NodePositionField + " > " + cPosition;
                cmd = oFactory.CreateCommand();
                cmd.Connection = Connection;
                cmd.CommandText = sSql;
                cmd.ExecuteNonQuery();
            }

            // Same scheme as AddNode: no siblings under the new parent gives NULL, which leaves -1
            // and becomes position 0.
            int NodePos = -1;
            if (KeepNodePosition)
            {
                sSQL = "SELECT Max( " + NodePositionField + " ) AS POSITION FROM " + TableName + " WHERE " + NodeParentField + " = " + ((NodeParentFieldType == "text" || NodeParentFieldType == "unicode") ? (NodeParentFieldType == "unicode" ? "N" : "") + "'" + ParentId.Replace("'", "''") + "'" : NumericLiteral(ParentId));
                cmd = oFactory.CreateCommand();
                cmd.CommandText = sSQL;
                cmd.Connection = Connection;
                DbDataReader dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    if (dr.GetValue(0).ToString() != string.Empty)
                    {
                        NodePos = dr.GetInt32(0);
                    }
                }
                dr.Close();
            }

            NodePos++;

            // Reads the new parent's level. The result of Read is not checked, so if no row has
            // that id, the Get call below throws.
            sSQL = "SELECT " + NodeLevelIndexField + " FROM " + TableName + " WHERE " + NodeIdField + " = " + ((NodeIdFieldType == "text" || NodeIdFieldType == "unicode") ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + ParentId.Replace("'", "''") + "'" : NumericLiteral(ParentId));
            cmd = oFactory.CreateCommand();
            cmd.CommandText = sSQL;
            cmd.Connection = Connection;
            DbDataReader dr1 = cmd.ExecuteReader();
            dr1.Read();

            int nLevel = 0;
            // A numeric level column is read as a 32-bit integer, and any other type is read as a
            // string and parsed with Int32.Parse.
            if (NodeLevelIndexFieldType == "numeric")
            {
                nLevel = dr1.GetInt32(0);
            }
            else
            {
                nLevel = Int32.Parse(dr1.GetString(0));
            }
            dr1.Close();

            // The node's new level is one deeper than its parent's, for example parent level 1
            // gives 2. The following UPDATE writes parent, level and, with positions, the end
            // position in one statement.
            nLevel++;

            // update the level of the node
            sSQL = "UPDATE " + TableName + " SET " + NodeParentField + " = " +
                (NodeParentFieldType == "text" || NodeParentFieldType == "unicode" ? (NodeParentFieldType == "unicode" ? "N" : "") + "'" + ParentId.Replace("'", "''") + "'" : NumericLiteral(ParentId)) + ", " +
                NodeLevelIndexField + " = " + (NodeLevelIndexFieldType == "text" || NodeLevelIndexFieldType == "unicode" ? (NodeLevelIndexFieldType == "unicode" ? "N" : "") + "'" + nLevel.ToString() + "'" : nLevel.ToString()) + (!KeepNodePosition ? "" : ", " + NodePositionField + " = " + NodePos) +
                " WHERE " + NodeIdField + " = " + (NodeIdFieldType == "text" || NodeIdFieldType == "unicode" ? (NodeIdFieldType == "unicode" ? "N" : "") + "'" + Id.Replace("'", "''") + "'" : NumericLiteral(Id));
            cmd = oFactory.CreateCommand();
            cmd.CommandText = sSQL;
            cmd.Connection = Connection;
            cmd.ExecuteNonQuery();

            // Starts the generation list with the moved node, as an SQL literal matching the id
            // type.
            string Ids;
            if (NodeIdFieldType == "text" || NodeIdFieldType == "unicode")
            {
                if (NodeIdFieldType == "text") { Ids = "'" + Id.Replace("'", "''") + "'"; }
                else { Ids = "N'" + Id.Replace("'", "''") + "'"; }
            }
            else { Ids = NumericLiteral(Id); }
            // Each pass goes one level deeper, sets that level on all children of the current set,
            // then collects those children as the next set. For example, node at 2 gives children
            // 3 and grandchildren 4. The check after the select ensures the UPDATE never runs with
            // an empty list.
            do
            {
                // get node list
                nLevel++;

                // update their levels
                sSQL = "UPDATE " + TableName + " SET " + NodeLevelIndexField + " = " + (NodeLevelIndexFieldType == "text" || NodeLevelIndexFieldType == "unicode" ? (NodeLevelIndexFieldType == "unicode" ? "N" : "") + "'" + nLevel.ToString() + "'" : nLevel.ToString()) +
                    " WHERE " + NodeParentField + " IN (" + Ids + ")";
                cmd = oFactory.CreateCommand();
                cmd.CommandText = sSQL;
                cmd.Connection = Connection;
                cmd.ExecuteNonQuery();

                sSQL = "SELECT " + NodeIdField + " FROM " + TableName + " WHERE " + NodeParentField + " IN (" + Ids + ")";
                cmd = oFactory.CreateCommand();
                cmd.CommandText = sSQL;
                cmd.Connection = Connection;
                DbDataReader dr = cmd.ExecuteReader();
                Ids = "";
                while (dr.Read())
                {
                    string sTemp = null;
                    if (Ids != "") { Ids += ", "; }
                    if (NodeIdFieldType == "text" || NodeIdFieldType == "unicode")
                    {
                        // Text ids are quoted and escaped again because they go back into SQL as
                        // literals in the next pass.
                        sTemp = dr.GetString(0);
                        if (NodeIdFieldType == "text") { Ids += "'" + sTemp.Replace("'", "''") + "'"; }
                        else { Ids += "N'" + sTemp.Replace("'", "''") + "'"; }
                    }
                    else
                    {
                        sTemp = dr.GetInt32(0).ToString();
                        Ids = Ids + sTemp;
                    }
                }
                dr.Close();
            } while (Ids != "");

            // Reached only when the node row existed or positions are off.
            RefreshIgnoreFields();
            return 1;
        }
        #endregion

        /// <summary>
        /// Returns the value as a numeric (or boolean) SQL literal.
        /// </summary>
        private static string NumericLiteral(string value)
        {
            // Null becomes empty and fails both parses, so it throws. Surrounding spaces are
            // trimmed, and the trimmed text is returned unchanged rather than reformatted.
            string sValue = (value == null) ? "" : value.Trim();
            decimal dTemp;
            bool bTemp;
            // Accepts an optional sign and a decimal point in invariant culture, or a boolean
            // word. " -12.5 " returns "-12.5", "True" returns "True", and "1,000" or "1e3" throw.
            if (decimal.TryParse(sValue, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dTemp) ||
                bool.TryParse(sValue, out bTemp))
            {
                return sValue;
            }
            throw new ArgumentException("The value \"" + value + "\" is not a valid numeric value.");
        }

        /// <summary>
        /// Refreshes the collection of ignored fields.
        /// </summary>
        private void RefreshIgnoreFields()
        {
            // Clears the six Ignore flags the operations read, so the next call writes every
            // column unless the caller sets flags again. The position column is governed by
            // KeepNodePosition instead.
            Fields[StandardFields.ParentID].Ignore = false;
            Fields[StandardFields.ID].Ignore = false;
            Fields[StandardFields.HTMLValue].Ignore = false;
            Fields[StandardFields.Icon].Ignore = false;
            Fields[StandardFields.Level].Ignore = false;
            Fields[StandardFields.Expanded].Ignore = false;
        }
        /// <summary>
        /// Changes the the root of the tree (if needed). 
        /// </summary>
        /// <param name="text">The root text of the tree.</param>
        /// <returns>Returns the main node of the tree.</returns>
        private string GetRootID(string text)
        {
            // The text must not be null, since IndexOf is called on it. Text not starting with
            // "root_" is returned as is.
            string sResult = "";
            if (text.IndexOf("root_") == 0)
            {
                // Looks for a row with a null parent and uses the first one the database returns.
                // It runs on Connection, which must already be open.
                string sSql = "SELECT " + NodeIdField + " FROM " + TableName + " WHERE " + NodeParentField + " IS NULL";
                DbProviderFactory oFactory = GetDbFactory();
                DbCommand cmd = oFactory.CreateCommand();
                cmd.CommandText = sSql;
                cmd.Connection = Connection;
                DbDataReader dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    // a null value is substituted with the value of the node's name: in these cases, the text is the root_[Node_Id]
                    if (dr.GetValue(0).ToString() != string.Empty)
                    {
                        // Returns the root row's id, so a value such as "root_5" is replaced by
                        // whatever id the null-parent row holds.
                        sResult = dr.GetValue(0).ToString();
                    }
                    else
                    {
                        sResult = text;
                    }
                }
                else
                {
                    // With no null-parent row, the original "root_" text is kept and is then used
                    // as an ordinary id value.
                    sResult = text;
                }
                dr.Close();
            }
            else
            {
                sResult = text;
            }
            return sResult;
        }
    }
}
