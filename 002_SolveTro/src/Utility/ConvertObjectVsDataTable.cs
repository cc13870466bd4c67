/*
 * Builds single-table DataTables for the request payloads. ObjectToDataTable makes one row from
 * one object, and ListObjectToDataTable makes one row per list item. Both keep readable, writable,
 * non-indexer properties, create typed columns through CreateTable and fill rows through GetValues
 * in the same property order. The tables come back unnamed, so callers set TableName themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SolveTro.Utility
{
    /// <summary>
    /// Turns objects into DataTables whose columns are the public settable properties, by name.
    /// A null value becomes DBNull.
    /// </summary>
    public static class ConvertObjectVsDataTable
    {
        public static DataTable ObjectToDataTable<T>(this T obj)
        {
            // This uses the runtime type, so a derived object contributes its extra properties. A
            // null obj throws NullReferenceException here.
            var properties = obj.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0).ToList();
            DataTable dataTable = CreateTable(properties);
            dataTable.Rows.Add(GetValues(obj, properties));
            return dataTable;
        }

        public static DataTable ListObjectToDataTable<T>(this List<T> list)
        {
            // Unlike ObjectToDataTable, this uses the declared T, so derived items add no columns.
            // An empty list gives a table with columns but no rows, and a null list throws in the
            // loop below.
            var properties = typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0).ToList();
            DataTable dataTable = CreateTable(properties);
            foreach (var item in list)
            {
                dataTable.Rows.Add(GetValues(item, properties));
            }
            return dataTable;
        }

        private static DataTable CreateTable(List<PropertyInfo> properties)
        {
            DataTable dataTable = new DataTable();
            foreach (var property in properties)
            {
                // For example, an int? property gives an Int32 column and a string property stays
                // String, so null values fit the column as DBNull.
                dataTable.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            return dataTable;
        }

        private static object[] GetValues(object obj, List<PropertyInfo> properties)
        {
            // Values come out in the same order as the columns because both use the same property
            // list.
            return properties.Select(p => p.GetValue(obj) ?? DBNull.Value).ToArray();
        }
    }
}
