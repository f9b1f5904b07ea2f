/// <summary>
/// Google登陆登出回调函数接口.
/// </summary>
public interface IGoogleLoginHandler
{
  /// <summary>
  /// Called before the others, with the hosting object's name.
  /// </summary>
  void Init(string gameObjectName);
  void Login();
  void Logout();
  void GetProfile();
}
