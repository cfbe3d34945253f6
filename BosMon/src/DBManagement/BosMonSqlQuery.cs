/*
 * Builds the fixed SQL texts and ADO.NET parameter set for one table whose columns are described
 * by DbCommandParameter entries. The constructor derives INSERT and SELECT texts from all
 * parameters in the given order. It derives UPDATE and DELETE texts keyed on the column named as
 * the where column. If no parameter has that column name, those two properties throw.
 * SetParameters attaches matching named, typed parameters to a command built from one of these
 * texts.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BosMon.Exceptions;

namespace BosMon.DBManagement
{
	public sealed class BosMonSqlQuery
	{
		private readonly DbCommandParameter[] m_parameters;
		/// <summary>
		/// Flattened pairs of column name then column definition, so two parameters give four
		/// entries.
		/// </summary>
		private readonly string[] m_tableStructure;

		/// <summary>
		/// Both stay null when no parameter matches the where column; UpdateQuery and DeleteQuery
		/// then throw.
		/// </summary>
		private readonly string m_updateQry, m_deleteQry;

		internal BosMonSqlQuery( string tableName, IEnumerable<DbCommandParameter> parameters, string whereColumn )
		{
			this.TableName = tableName;

			m_parameters = parameters.ToArray();
			m_tableStructure = m_parameters
				.SelectMany( p => new string[] { p.ColumnName, p.ColumnDefinition } )
				.ToArray();

			string insertClmsQry = string.Join( ", ", m_parameters
				.Select( x => '`' + x.ColumnName + '`' )
			);
			string insertValsQry = string.Join( ", ", m_parameters
				.Select( x => x.ParameterName )
			);
			// Example: columns Id and Name with parameter names pId and pName give INSERT INTO `t`
			// (`Id`, `Name`) VALUES (pId, pName);
			this.InsertQuery = "INSERT INTO `" + tableName + "` (" + insertClmsQry + ") VALUES (" + insertValsQry + ");";
			this.SelectAllQuery = "SELECT * FROM `" + tableName + "`";

			// Takes the first parameter whose column name equals whereColumn exactly, by
			// case-sensitive ordinal comparison.
			var whereParameter = m_parameters.FirstOrDefault( x => x.ColumnName == whereColumn );
			if( whereParameter != null ) {
				
				// The where column is left out of the SET list and appears only in the WHERE
				// clause.
				string upDqry = string.Join( ", ", m_parameters
					.Where( x => x != whereParameter )
					.Select( x => '`' + x.ColumnName + "`=" + x.ParameterName )
				);
				m_updateQry = "UPDATE `" + tableName + "` SET " + upDqry + " WHERE `" + whereParameter.ColumnName + "`=" + whereParameter.ParameterName;
				m_deleteQry = "DELETE FROM `" + tableName + "` WHERE `" + whereParameter.ColumnName + "`=" + whereParameter.ParameterName;

			}
		}

		public string TableName{ get; }

		public string InsertQuery { get; }

		public string SelectAllQuery { get; }

		public string UpdateQuery => m_updateQry ?? throw new BosMonIllegalStateException( "No where column set for table '" + this.TableName + "' (BosMonSqlQueryBuilder.SetWhere)." );

		public string DeleteQuery => m_deleteQry ?? throw new BosMonIllegalStateException( "No where column set for table '" + this.TableName + "' (BosMonSqlQueryBuilder.SetWhere)." );

		/// <summary>
		/// Returns a copy, so callers can't change the stored structure.
		/// </summary>
		public string[] TableStructure => ( string[] )m_tableStructure.Clone();

		/// <summary>
		/// Adds one parameter per column with name and DbType only; values are left unset, and
		/// calling this twice on one command adds every parameter again.
		/// </summary>
		public void SetParameters( IDbCommand dbCommand )
		{
			foreach( var parameter in m_parameters ) {
				var commandParameter = dbCommand.CreateParameter();
				commandParameter.ParameterName = parameter.ParameterName;
				commandParameter.DbType = parameter.DbType;
				dbCommand.Parameters.Add( commandParameter );
			}
		}

		/// <summary>
		/// The condition is appended verbatim after WHERE, with no trailing semicolon.
		/// </summary>
		public string SelectAllWhere( string qry )
		{
			return this.SelectAllQuery + " WHERE " + qry;
		}
	}
}
