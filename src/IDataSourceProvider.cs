/*
 * Lists, adds and removes the DataSource entries held by an implementer.
 */
using System.Collections.Generic;

public interface IDataSourceProvider
{
    List<DataSource> GetDataSources();
    void AddDataSource(DataSource source);
    void RemoveDataSource(DataSource source);
}
