global using System;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using System.Net.Http;
global using System.Threading;
global using System.Threading.Tasks;
// The program's own namespaces whose types global files use without a using line of their own.
global using ZalvaRa;
global using FCore.objects;
global using FCore.pelleria;
global using FCore.io;

// Declared here as well, so the global usings above hold even while every file of one of these
// namespaces is still out of the build.
namespace ZalvaRa { }
namespace FCore.objects { }
namespace FCore.pelleria { }
namespace FCore.io { }
