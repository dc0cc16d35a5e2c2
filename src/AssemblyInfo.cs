using System.Reflection;
using System.Runtime.CompilerServices;

// 有关程序集的常规信息通过下列属性集
// 进行控制。更改这些属性值可修改
// 与程序集关联的信息
[assembly: AssemblyTitle("User Control DataGrid For Master Letter")]
[assembly: AssemblyDescription("")] 
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("示例软件工作室")]
[assembly: AssemblyProduct("Just For The Love of My Life")]
[assembly: AssemblyCopyright("Just Email To author@mail.example")] 
[assembly: AssemblyTrademark("Copyright © 示例作者2004年")]
[assembly: AssemblyCulture("")]		
//
// 程序集的版本信息由下列四个值组成: 
//
//      主版本
//      次版本 
//      生成号
//      修订号
//
// 可以指定所有这些值，也可以使用"修订号"和"生成号"的默认值， 
// 方法是按如下所示使用“*”: 

[assembly: AssemblyVersion("2.6.1.1001")]

//
// 要对程序集签名，必须指定要使用的密钥。有关程序集签名的
// 更多信息，请参阅 Microsoft .NET Framework 文档。
//
// 使用下列属性控制用于签名的密钥。
//
// 注意: 
//   (*) 如果没有指定密钥，则程序集不能被签名。
//   (*) KeyName 指代已安装在计算机上的加密服务提供程序(CSP)中的密钥。
//   (*) KeyFile 指代包含密钥的文件。
//   (*) 如果 KeyName 和 KeyFile 值都已指定，并且在 OS 2.0 上运行下列过程:
//          (1) 如果 KeyName 在 CSP 中存在，则使用此密钥。
//          (2) 如果 KeyName 不存在并且 KeyFile 存在，则将 KeyFile 中的密钥安装到 CSP 中并使用此密钥。
//   (*) 在使用 AssemblyKeyFile 属性生成无签名程序集之前必须验证密钥文件是否存在，
//       因为如果密钥文件在 CSP 中不存在，则无法编译该程序集。
//   (*) 如果 KeyFile 选项和 KeyName 值都已指定，
//		则编译器将执行下列操作: 
//
//		(1) 如果 CSP 中存在 KeyName，则使用该密钥。
//		(2) 否则，如果 KeyFile 存在，则将密钥安装到 CSP 中并使用此密钥。
// 
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
[assembly: AssemblyKeyName("")]
