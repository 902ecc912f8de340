/*
 * Database-backed data source that opens a fresh connection for every statement through Execute,
 * with subclasses supplying the connection through CreateDbConnection. Open must run first: it
 * applies the embedded schema script and then reads the stored settings. Sessions are saved whole
 * as XML, with their name, group and type copied into columns for ordering, and deleting a session
 * also removes its attachments. Server-account features default to none or unsupported so that
 * subclasses can override them.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// A data source in an SQL database: sessions in the Connections table (the session as XML),
	/// attachments in the Attachments table, its settings (as XML) in the DataSourceSettings table;
	/// the schema is Schema.sql. Values go in as parameters @p0, @p1, ...
	/// </summary>
	public abstract class DatabaseConnectionDataSource : ConnectionDataSource
	{
		static readonly XmlSerializer settingsSerializer = new XmlSerializer(typeof(DataSourceSettings));

		private DatabaseAttachmentSubDataSource attachment;

		public DatabaseAttachmentSubDataSource Attachment
		{
			get
			{
				// Created once, on first use; the back-reference is set before the object is
				// handed out because its queries go through this source.
				if (this.attachment == null)
				{
					this.attachment = this.CreateAttachmentSubDataSource();
					this.attachment.DataSource = this;
				}

				return this.attachment;
			}
		}

		protected virtual DatabaseAttachmentSubDataSource CreateAttachmentSubDataSource()
		{
			return new DatabaseAttachmentSubDataSource();
		}

		protected abstract DbConnection CreateDbConnection();

		public virtual bool IsServerAdministrator()
		{
			return false;
		}

		public virtual string[] GetServerAccounts(bool roles)
		{
			return new string[0];
		}

		public virtual void ChangePassword(string password)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gives back the room left by deleted rows.
		/// </summary>
		public virtual void Pack()
		{
			this.ExecuteNonQuery("VACUUM");
		}

		/// <summary>
		/// The connection and command are disposed as soon as run returns, so run must finish all
		/// its reading inside; Query does this by filling a list.
		/// </summary>
		internal T Execute<T>(Func<DbCommand, T> run, string sql, params object[] values)
		{
			using (DbConnection connection = this.CreateDbConnection())
			{
				connection.Open();
				using (DbCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					for (int i = 0; i < values.Length; i++)
					{
						DbParameter parameter = command.CreateParameter();
						// Parameters are named by position, so the first value is @p0 and the
						// second @p1; a null becomes a database NULL.
						parameter.ParameterName = "@p" + i;
						parameter.Value = values[i] ?? DBNull.Value;
						command.Parameters.Add(parameter);
					}

					return run(command);
				}
			}
		}

		internal int ExecuteNonQuery(string sql, params object[] values)
		{
			return this.Execute(command => command.ExecuteNonQuery(), sql, values);
		}

		internal List<T> Query<T>(Func<DbDataReader, T> read, string sql, params object[] values)
		{
			return this.Execute(command =>
			{
				var list = new List<T>();
				using (DbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						list.Add(read(reader));
					}
				}

				return list;
			}, sql, values);
		}

		public override void Open()
		{
			using (Stream stream = typeof(DatabaseConnectionDataSource).Assembly.GetManifestResourceStream("Schema.sql"))
			{
				// The script runs before the settings query so that its tables exist.
				this.ExecuteNonQuery(new StreamReader(stream).ReadToEnd());
			}

			// Only the first settings row is used; when there is no row, fresh default settings
			// are taken.
			this.Settings = this.Query(reader => (DataSourceSettings)settingsSerializer.Deserialize(new StringReader(reader.GetString(0))), "SELECT Data FROM DataSourceSettings").FirstOrDefault() ?? new DataSourceSettings();
		}

		/// <summary>
		/// Keeps the settings in the data source, for every one of its users.
		/// </summary>
		public void SaveSettings()
		{
			var writer = new StringWriter();
			settingsSerializer.Serialize(writer, this.Settings);
			// The fixed ID 1 makes each save replace the single settings row.
			this.ExecuteNonQuery("REPLACE INTO DataSourceSettings (ID, Data) VALUES (1, @p0)", writer.ToString());
		}

		public override Connection[] LoadConnections()
		{
			return this.Query(reader => Connection.FromXml(reader.GetString(0)), "SELECT Data FROM Connections ORDER BY GroupName, Name").ToArray();
		}

		public override void SaveConnection(Connection connection)
		{
			// A null group is stored as an empty string. REPLACE overwrites any row with the same
			// ID, so this one statement both inserts and updates.
			this.ExecuteNonQuery("REPLACE INTO Connections (ID, Name, GroupName, ConnectionType, Data) VALUES (@p0, @p1, @p2, @p3, @p4)",
				connection.ID, connection.Name, connection.Group ?? string.Empty, connection.ConnectionType.ToString(), connection.ToXml());
		}

		public override void DeleteConnection(Connection connection)
		{
			// The same @p0 feeds both statements; attachments are deleted first so none are left
			// pointing to a removed session.
			this.ExecuteNonQuery("DELETE FROM Attachments WHERE ConnectionID = @p0; DELETE FROM Connections WHERE ID = @p0", connection.ID);
		}
	}
}
