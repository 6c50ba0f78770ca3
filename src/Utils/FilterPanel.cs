/*
 * Defines filter panels for lists of T. The base holds an optional Validate delegate and query
 * factory, and raises OnFilter. The text-search panel builds a search box and, when no Validate is
 * set, matches items whose string properties contain the search text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;
using DBMapper;

namespace Utils
{
  public abstract class FilterPanel<T> : IFilterPanel
    where T: new()
  {
    public abstract Panel Create();
    public bool ApplyOnDB { get; set; }
    public bool RefreshOnChange { get; set; }
    public event FilterPanelEvent OnFilter;

    protected void RaiseOnChange()
    {
      // Live changes refresh only when RefreshOnChange is set; an explicit filter request always
      // raises the event.
      if( RefreshOnChange ) {
        RaiseOnFilter();
      }
    }
    protected void RaiseOnFilter()
    {
      if( OnFilter != null ) {
        OnFilter();
      }
    }

    public delegate bool ValidateMethod( T item );
    public ValidateMethod Validate { get; set; }

    public virtual bool IsValid( T item )
    {
      // Without a delegate every item passes.
      return Validate == null || Validate( item );
      
    }

    public delegate SQLQuery<T> CreateQueryMethod();
    public CreateQueryMethod CreateQuery { get; set; }

    public virtual SQLQuery<T> Query()
    {
      // Without a factory, a query is built from null.
      return CreateQuery == null ? new SQLQuery<T>( null ) : CreateQuery();
    }
  }

  public class TextSearchFilterPanel<T> : FilterPanel<T>
    where T: new()
  {
    protected string Search {
      get { return txtSearch.Text.Trim().ToUpper(); }
    }
    
    TextBox txtSearch;
    public override Panel Create()
    {
      TableLayoutPanel pan = new TableLayoutPanel();
      
      txtSearch = new TextBox();
      txtSearch.Dock = DockStyle.Fill;
      pan.Controls.Add( txtSearch );
      pan.AutoSize = true;

      txtSearch.TextChanged +=new EventHandler(txtSearch_TextChanged);
      txtSearch.KeyUp +=new KeyEventHandler(txtSearch_KeyUp);

      return pan;
    }

    /// <summary>
    /// Enter always filters, even when RefreshOnChange is off.
    /// </summary>
    void txtSearch_KeyUp(object sender, KeyEventArgs e)
    {
      if( e.KeyCode == Keys.Return ) {
        RaiseOnFilter();
      }
    }

    void txtSearch_TextChanged(object sender, EventArgs e)
    {
      RaiseOnChange();
    }

    public override bool IsValid( T item )
    {
      // A Validate delegate replaces the text search entirely.
      if( Validate != null )
        return Validate( item );

      // Search is trimmed, so a box holding only spaces matches everything.
      if( string.IsNullOrEmpty( Search ) )
        return true;

      // The string properties are found once per panel on first use, then reused.
      if( textProperties == null ) {
        textProperties =
          typeof( T ).GetProperties().Where( ( p ) =>
            ! p.PropertyType.IsGenericType && p.PropertyType == typeof( string )).ToList();
      }

      // A type with no string properties lets every item pass.
      if( ! textProperties.Any() )
        return true;

      foreach( PropertyInfo f in textProperties ) {
        string s = f.GetValue( item, null ) as string;
        // Both sides are upper-cased, so a search for " ann " becomes "ANN" and matches "Banner".
        if( s != null && s.ToUpper().Contains( Search ) )
          return true;
      }
      return false;
    }

    protected string phoneClearSearch_;
    protected string phoneClearSearch {
      get {
        // Computed from Search on first read and kept in phoneClearSearch_ from then on.
        return phoneClearSearch_ ?? ( phoneClearSearch_ = phoneClear( Search ) );
      }
    }
    protected string phoneClear(string phone) {
      // Drops only hyphens and brackets, e.g. "(12) 3-4" becomes "12 34".
      if( !string.IsNullOrEmpty( phone ) )
        return phone.Replace( "-", "" ).Replace( "(", "" ).Replace( ")", "" );
      return phone;
    }
    List<PropertyInfo> textProperties;
  }

}
