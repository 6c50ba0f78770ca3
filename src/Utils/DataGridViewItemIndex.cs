/*
 * Ties items to DataGridView rows: each new row carries its item in Tag, and a dictionary maps the
 * item back to its row. It stores rows rather than numbers, so GetIndex stays right after inserts
 * and deletes shift positions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Utils {
  public class DataGridViewItemIndex : IDataGridItemIndex {
    private DataGridView grid_;

    private Dictionary<object, DataGridViewRow> rows_ = new Dictionary<object, DataGridViewRow>();

    public DataGridViewItemIndex( DataGridView grid ) {
      grid_ = grid;
    }
    
    public void Insert( object item ) {
      grid_.Rows.Insert( 0, 1 );
      grid_.Rows[0].Tag = item;
      // Keys use the item's Equals and hash code, so adding an equal item again remaps the key to
      // the new row.
      rows_[item] = grid_.Rows[0];
    }

    public void Add( object item ) {
      int r = grid_.Rows.Add();
      grid_.Rows[r].Tag = item;
      rows_[item] = grid_.Rows[r];
    }

    public void Clear() {
      rows_.Clear();
      grid_.Rows.Clear();
    }

    public int GetIndex( object item ) {
      // An item that was never added throws KeyNotFoundException.
      return rows_[item].Index;
    }
    public object GetItem( int rowIndex ) {
      return grid_.Rows[rowIndex].Tag;
    }
    public void Delete( object item ) {
      // Read before removal, while the row still has its index.
      int rowIndex = GetIndex( item );
      rows_.Remove( item );
      grid_.Rows.RemoveAt( rowIndex );
    }
  }
}
