using System.Data;
using System.Linq;
using BosMon.Exceptions;

namespace BosMon.DBManagement
{
    /// <summary>
    /// Class with SQL database comman extension methods.
    /// </summary>
	public static class DbCommandExtensions
    {
        /// <summary>
        /// Creates a new parameter, sets its properties and adds the new <see cref="IDataParameter"/> instance to the <see cref="IDataParameterCollection"/>.
        /// </summary>
        /// <param name="command">the <see cref="IDbCommand"/> instance</param>
        /// <param name="name">The name of the parameter</param>
        /// <param name="dbType">The <see cref="DbType"/> of the parameter</param>
        /// <param name="value">The <see cref="IDataParameter.Value"/> of the parameter.</param>
        /// <returns>the <see cref="IDbCommand"/> instance, i.e. <paramref name="command"/>, to support chaining calls.</returns>
        public static IDbCommand AddParameter(this IDbCommand command, string name, DbType dbType, object value)
        {
            // The value is assigned before DbType, so the explicit type is the one that stays on
            // the parameter even if the provider infers a type from the value.
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            parameter.DbType = dbType;
            command.Parameters.Add(parameter);
            return command;
        }

        /// <summary>
        /// Creates a new parameter, sets its properties and adds the new <see cref="IDataParameter"/> instance to the <see cref="IDataParameterCollection"/>.
        /// </summary>
        /// <param name="command">the <see cref="IDbCommand"/> instance</param>
        /// <param name="name">The name of the parameter</param>
        /// <param name="value">The <see cref="IDataParameter.Value"/> of the parameter.</param>
        /// <returns>the <see cref="IDbCommand"/> instance, i.e. <paramref name="command"/>, to support chaining calls.</returns>
        public static IDbCommand AddParameter(this IDbCommand command, string name, object value)
        {
            // No DbType is set here, so the provider infers the type from the value; null values
            // may need the overload that takes a DbType.
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
            return command;
		}

        /// <summary>
        /// Creates a new parameter, sets its properties and adds the new <see cref="IDataParameter"/> instance to the <see cref="IDataParameterCollection"/>.
        /// </summary>
        /// <param name="command">the <see cref="IDbCommand"/> instance</param>
        /// <param name="name">The name of the parameter</param>
        /// <param name="dbType">The <see cref="DbType"/> of the parameter</param>
        /// <returns>the <see cref="IDbCommand"/> instance, i.e. <paramref name="command"/>, to support chaining calls.</returns>
        public static IDbCommand AddParameter(this IDbCommand command, string name, DbType dbType)
        {
            // No value is set, so the caller must supply it later, for example with
            // UpdateParameters, before running the command.
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            command.Parameters.Add(parameter);
            return command;
		}

        /// <summary>
        /// Adds a multiple parameters with their database type.
        /// </summary>
        /// <param name="command">the <see cref="IDbCommand"/> instance</param>
        /// <param name="parameters">The <see cref="DbCommandParameter"/>s to add to the command</param>
        /// <returns>the <see cref="IDbCommand"/> instance, i.e. <paramref name="command"/>, to support chaining calls.</returns>
        public static IDbCommand AddParameters(this IDbCommand command, params DbCommandParameter[] parameters)
        {
            // Only name and type are set; values are filled in per item later, so one command can
            // be reused for many rows.
            foreach (var parameter in parameters)
            {
                IDbDataParameter dbDataParameter = command.CreateParameter();
                dbDataParameter.DbType = parameter.DbType;
                dbDataParameter.ParameterName = parameter.ParameterName;
                command.Parameters.Add(dbDataParameter);
            }
            return command;
        }

        /// <summary>
        /// Sets the 'Value' property of each parameter
        /// </summary>
        /// <param name="command">the <see cref="IDbCommand"/> instance</param>
        /// <param name="values">The values to set</param>
        /// <exception cref="BosMonArgumentException">if the number of parameters is different from the number of values</exception>
        public static void UpdateParameters(this IDbCommand command, params object[] values)
        {
            // Values are matched to parameters by position, so they must come in the same order
            // the parameters were added.
            if (values.Length != command.Parameters.Count)
                throw new BosMonArgumentException(string.Format("The number of values ({0}) does not match the number of command parameters ({1}).", values.Length, command.Parameters.Count));
            for (int i = 0; i < values.Length; i++)
                ((IDataParameter)command.Parameters[i]).Value = values[i];
        }

        /// <summary>
        /// Uses the specified <see cref="IDbTransaction"/> for the command.
        /// </summary>
        /// <param name="command">the <see cref="IDbCommand"/> instance</param>
        /// <param name="dbTransaction">the new <see cref="IDbTransaction"/> for the command.</param>
        /// <returns>the <see cref="IDbCommand"/> instance, i.e. <paramref name="command"/>, to support chaining calls.</returns>
        public static IDbCommand WithTransaction(this IDbCommand command, IDbTransaction dbTransaction)
        {
            // Returns the same command so creation and transaction binding can be chained in one
            // expression.
            command.Transaction = dbTransaction;
            return command;
		}
    }
}
