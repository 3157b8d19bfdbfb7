global using Objective = Pelvazo.Game.Logic.Objectives.Objective;
