/*
 * Shows a modal LoginForm built from callbacks that load the user list and check a user Id and
 * password. The field names tell the form how to read the Id and name of each user. The form takes
 * the application icon when one is set and is disposed after it closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Utils;

namespace Utils.Service
{
    public static class Login
    {
        public delegate List<object> LoadUsersMethod();
        public delegate bool LoginUserMethod(int userId, string password);
        
        public static void Authentificate(LoadUsersMethod loadUsers, LoginUserMethod loginUser, string userIdField = "Id", string userNameField = "Name")
        {
            var form = new LoginForm(loadUsers, loginUser, userIdField,userNameField);
            if (TELBELIA.App.Icon != null)
            {
                form.Icon = TELBELIA.App.Icon;
            }
            form.ShowDialog();
            form.Dispose();
        }
    }
}
