using System.Security.Principal;
using WeBlog.Models;

/// <summary>
/// Role checks behind controller and view actions.
/// </summary>
public static class SecurityExtensions
{
	// post permissions

	public static bool CanDeletePost(this IPrincipal user)
	{
		return user.IsInRole(RoleValues.Admin.ToString());
	}
	
	public static bool CanEditPost(this IPrincipal user, Post post)
	{
		return UserIsAdministratorOrOwnsPost(user, post);
	}

	public static bool CanCreatePost(this IPrincipal user)
	{
		// Every role except Subscriber may create posts.
		return false == user.IsInRole(RoleValues.Subscriber.ToString());
	}


	// comment permissions
	
	public static bool CanEditComment(this IPrincipal user)
	{
		return UserIsAdministratorOrContributor(user);
	}
	
	public static bool CanManageComment(this IPrincipal user)
	{
		return
			user.IsInRole(RoleValues.Admin.ToString()) ||
			user.IsInRole(RoleValues.Author.ToString()) ||
			user.IsInRole(RoleValues.Editor.ToString());
	}

	
	// user permissions
	
	public static bool CanEditUser(this IPrincipal user, User editedUser)
	{
		return user.Identity.Name == editedUser.UserName || user.IsInRole(RoleValues.Admin.ToString());
	}

	public static bool CanDeleteUser(this IPrincipal user, User deletedUser)
	{
		// Admins can delete users, but never their own account.
		return  null != deletedUser && user.Identity.Name != deletedUser.UserName && user.IsInRole(RoleValues.Admin.ToString());
	}

	public static bool CanCreateUser(this IPrincipal user)
	{
		return user.IsInRole(RoleValues.Admin.ToString());
	}




	// category permissions

	public static bool CanEditCategory(this IPrincipal user)
	{
		return UserIsAdministratorOrContributor(user);
	}

	public static bool CanDeleteCategory(this IPrincipal user)
	{
		return user.IsInRole(RoleValues.Admin.ToString());
	}


	// link permissions
	public static bool CanEditLink(this IPrincipal user)
	{
		return UserIsAdministratorOrContributor(user);
	}

	public static bool CanDeleteLink(this IPrincipal user)
	{
		return user.IsInRole(RoleValues.Admin.ToString());
	}

	
	// menu permissions
	public static bool CanEditMenu(this IPrincipal user)
	{
		return UserIsAdministratorOrContributor(user);
	}

	public static bool CanDeleteMenu(this IPrincipal user)
	{
		return user.IsInRole(RoleValues.Admin.ToString());
	}




	#region utility
	// private utility methods

	private static bool UserIsAdministratorOrOwnsPost(IPrincipal user, Post post)
	{
		if (user == null || post == null)
			return false;

		// Post authors, Admins and Editors pass; Author must be loaded or this throws.
		return
			user.Identity.Name == post.Author.UserName ||
			user.IsInRole(RoleValues.Admin.ToString()) ||
			user.IsInRole(RoleValues.Editor.ToString());
	}

	private static bool UserIsAdministratorOrContributor(IPrincipal user)
	{
		return
			user.IsInRole(RoleValues.Admin.ToString()) ||
			user.IsInRole(RoleValues.Editor.ToString());
	}

	#endregion

}
