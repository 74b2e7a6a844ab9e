using System;
using Library;

namespace AnnuityCalc
{
}
